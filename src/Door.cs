/*
 * Using the door through Equip toggles it open or closed, plays the matching clip if an
 * AudioSource exists, and rotates it between two Euler targets over doorTime seconds.
 */
using UnityEngine;
using System.Collections;

public class Door : Item {
	public Vector3	openTargetPos;
	public Vector3 closedTargetPos;
	public bool open;
	bool locked;
	public Transform door;
	public AudioClip openSound;
	public AudioClip closeSound;
	
	AudioSource aud;
	bool moving;
	public float doorTime = 2.5f;

	void Start () {
		aud = GetComponent<AudioSource>();
	}
	
	public override void Equip(){
		// Presses during a swing are ignored, so a swing can't be reversed midway.
		if(!locked && !moving){
			open = !open;
			if(open){
				if(aud)
				aud.clip = openSound;
			} else {
				if(aud)
				aud.clip = closeSound;
			}
			if(aud)
			aud.Play();
			StartCoroutine(TurnDoor());
		} 
	}
	IEnumerator TurnDoor () {
		moving = true;
		float timer = 0;
		while(timer < doorTime){
			if(open){
				// Progress is elapsed time divided by doorTime; at 1.25s of the default 2.5 the
				// door is halfway.
				door.localRotation = Quaternion.Lerp(Quaternion.Euler(closedTargetPos), Quaternion.Euler(openTargetPos), timer / doorTime);
			} else {
				door.localRotation = Quaternion.Lerp(Quaternion.Euler(openTargetPos), Quaternion.Euler(closedTargetPos), timer / doorTime);
			}
			timer += Time.deltaTime;
			yield return new WaitForSeconds(0);
		}
		moving = false;
	}

	/// <summary>
	/// Hand uses are overridden to do nothing.
	/// </summary>
	public override void UseItemLeft(Vector3 dir){
		
	}
	
	public override void UseItemRight(Vector3 dir){
		
	}
}
