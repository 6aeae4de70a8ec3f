using UnityEngine;

public class SetAnchorToParent : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Requires both a HingeJoint on this object and a parent transform. The hinge is connected
		// to the parent's Rigidbody before any Start method runs.
		GetComponent<HingeJoint>().connectedBody = transform.parent.GetComponent<Rigidbody>();
	}

}
