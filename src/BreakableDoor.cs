/*
 * When broken, the door is handed to physics and its Door script is disabled; its trigger then
 * shrinks to nothing over a quarter second and is disabled.
 */
using UnityEngine;
using System.Collections;

public class BreakableDoor : Breakable {
	Rigidbody rb;
	public Door	script;
	public SphereCollider trigger;
	// Use this for initialization
	void Start () {
		rb = GetComponent<Rigidbody>();
		phoView = GetComponent<PhotonView>();
	}

	public override void BreakObject () {
		rb.isKinematic = false;
		script.enabled = false;
		StartCoroutine(ShrinkTrigger());
	}

	IEnumerator ShrinkTrigger () {
		float timer = 0.25f;
		float startSize = trigger.radius;
		while(timer > 0){
			// timer*4 starts at 1, so the radius falls linearly; with 0.125s left it is half the
			// original size.
			trigger.radius = timer * 4 * startSize;
			timer -= Time.deltaTime;
			yield return new WaitForSeconds(0);
		}
		trigger.enabled = false;
	}
	
}
