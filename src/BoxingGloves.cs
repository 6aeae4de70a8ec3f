/*
 * Gloves throw right or left punches from the hands, and from the head a swing that follows a
 * randomly chosen punch animation.
 */
using UnityEngine;

public class BoxingGloves : Item {
	
	public override void UseItemRight(Vector3 dir){
		onUseSound.Play();
		myHuman.PunchRight(trigger);
	}

	public override void UseItemLeft(Vector3 dir){ 
		onUseSound.Play();	
		myHuman.PunchLeft(trigger);
	}
	
	public override void UseHead(Vector3 dir){
		onUseSound.Play();
		int[]swings = new int[]{myHuman.RIGHTSWING, myHuman.LEFTSWING};
		// Integer Random.Range excludes its max, so this picks index 0 or 1.
		int picked= swings[Random.Range(0,swings.Length)];

		Transform[]targets = myHuman.animationParents[picked].transform.GetComponentsInChildren<Transform>();
		
		StartCoroutine(myHuman.SingleSpeedAnimate(myHuman.head, myHuman.head.transform.parent,targets, 30, trigger, 1, false, 0.15f));
	}
}
