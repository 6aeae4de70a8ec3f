/*
 * Replaces built-in gravity on this body with a constant downward force each physics step, skipped
 * on non-owned copies when armature is set.
 */
using UnityEngine;

public class ExtraGravity : MonoBehaviour {
	public bool armature;
	PhotonView phoView;
	Rigidbody rb;
	public float gravity = 25f;
	float maxVelocity = 100f;
	void Awake(){
		rb = GetComponent<Rigidbody>();
		// Turned off so only the custom force below pulls the body down.
		rb.useGravity = false;
		phoView = transform.root.GetComponent<PhotonView>();
        rb.maxDepenetrationVelocity = 7f;
		
	}
	

	void FixedUpdate(){
        if (!rb)
        {
            Destroy(this);
        }
        if (phoView.isMine) {
			if(rb){
			rb.AddForce(Vector3.down * gravity);
			}
		} else if(!armature) {
			if(rb){
				rb.AddForce(Vector3.down * gravity);
			}
		}
	}
}
