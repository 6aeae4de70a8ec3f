/*
 * Each use plays the use sound, then has the human swing this trigger with an arm or the head.
 */
using UnityEngine;

public class Staff : Item {
	
	public override void UseItemRight(Vector3 dir)
	{
		onUseSound.Play();
		myHuman.BatSwing(trigger, true);
	}

	public override void UseItemLeft(Vector3 dir)
	{
		onUseSound.Play();
		myHuman.BatSwing(trigger, false);
	}

	public override void UseHead(Vector3 dir)
	{
		onUseSound.Play();
		myHuman.HeadSwing(trigger);
	}
}
