/*
 * Slides two inner door panels open while anything occupies the trigger and shut once it empties;
 * trigger callbacks set the direction, and Update moves a 0-to-1 progress value by it, but only
 * while powered.
 */
using System.Collections.Generic;
using UnityEngine;

public class AutomaticDoor : MonoBehaviour {

	public bool powered;
	public List<GameObject> objectsInside;
	bool closing;
	public bool closed = true;
	float startPos = 1.2f;
	float endPos = 3.6f;
	public Transform	innerRDoor;
	public Transform	innerLDoor;

	int dir = -1;
	
	// Update is called once per frame
	float timer;
	void Update () {
		if(powered){
			timer += dir * Time.deltaTime;
			// The clamp makes a full open or close take one second; at 0.5 each panel sits 2.4
			// from centre.
			timer = Mathf.Clamp(timer, 0, 1);
			innerRDoor.localPosition = new Vector3(Mathf.Lerp(startPos, endPos, timer), 0, -0.34f);
			innerLDoor.localPosition = new Vector3(Mathf.Lerp(-startPos, -endPos, timer), 0, -0.34f);
		}
	}

	void OnTriggerEnter(Collider other){
		if(!objectsInside.Contains(other.gameObject)){
			objectsInside.Add(other.gameObject);
		}
		dir = 1;
	}

	void OnTriggerExit(Collider other){
		if(objectsInside.Contains(other.gameObject)){
			objectsInside.Remove(other.gameObject);
		}
		// Closes only once the last tracked object has left.
		if(objectsInside.Count == 0){
			dir = -1;
		}
	}
}
