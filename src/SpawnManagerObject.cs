/*
 * Instantiates managerObject only when no GameObject named Menu exists, then removes itself.
 */
using UnityEngine;

public class SpawnManagerObject : MonoBehaviour {

	public GameObject managerObject;

	void Start () {
		if (GameObject.Find ("Menu") == null) {
			Instantiate (managerObject);
		}
		Destroy (gameObject);
	}
}
