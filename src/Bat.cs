/*
 * Each bat use plays its sound and hands the swing to the owning human: hand uses pass a right or
 * left flag, and the head use calls a separate head swing.
 */
using UnityEngine;

public class Bat : Item {
	public override void UseItemRight(Vector3 dir){
		onUseSound.Play();
		myHuman.BatSwing(trigger, true);
	}
	
	public override void UseItemLeft(Vector3 dir){
		onUseSound.Play();
		myHuman.BatSwing(trigger, false);
	}

	public override void UseHead(Vector3 dir){
		onUseSound.Play();
		myHuman.HeadSwing(trigger);
	}
}
