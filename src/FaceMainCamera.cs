using UnityEngine;

/// <summary>
/// Billboard: each frame matches the main camera's forward and up so it stays parallel to the view
/// plane.
/// </summary>
public class FaceMainCamera : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void LateUpdate () {

		transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward,
		                 Camera.main.transform.rotation * Vector3.up);
	
		
	}
}
