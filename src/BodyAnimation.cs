using System.Collections;
using UnityEngine;

/// <summary>
/// Pose animations shared by animals and squads: a limb Rigidbody is pushed by velocity toward the
/// pose Transforms under an animationHolder child. The holder itself is element 0 of the targets
/// (GetComponentsInChildren lists it first), so the poses start at 1.
/// </summary>
public static class BodyAnimation
{
	// drives the limb to targets[index] at speed for at most maxTime, with an optional hit zone on it
	public static IEnumerator SingleSpeed(Character owner, Rigidbody limb, Transform pivot, Transform[] targets, float speed, GameObject trigger, int index, bool keepTrigger, float maxTime)
	{
		GameObject hit = null;
		if (trigger)
		{
			hit = Object.Instantiate(trigger, limb.position, limb.rotation);
			hit.transform.parent = limb.transform;
			Trigger t = hit.GetComponent<Trigger>();
			t.team = owner.team;
			// only the owner's copy deals the damage
			if (owner.phoView.isMine)
			{
				t.mine = true;
				t.attacker = limb.gameObject;
			}
		}
		yield return Drive(limb, pivot, targets[index], speed, maxTime);
		if (hit && !keepTrigger)
		{
			Object.Destroy(hit);
		}
	}

	// drives the limb through every pose in turn, sharing the duration between them
	public static IEnumerator MultiVelocity(Rigidbody limb, Transform pivot, Transform[] targets, float duration, float speed)
	{
		int first = targets.Length > 1 ? 1 : 0;
		float step = duration / (targets.Length - first);
		for (int i = first; i < targets.Length; i++)
		{
			yield return Drive(limb, pivot, targets[i], speed, step);
		}
	}

	// through the poses and back again to the first one within the duration
	public static IEnumerator MultiVelocityLoop(Rigidbody limb, Transform pivot, Transform[] targets, float duration, float speed)
	{
		int first = targets.Length > 1 ? 1 : 0;
		int count = targets.Length - first;
		float step = duration / (count * 2);
		for (int i = 0; i < count * 2; i++)
		{
			int pose = i < count ? first + i : targets.Length - 1 - (i - count);
			yield return Drive(limb, pivot, targets[pose], speed, step);
		}
	}

	// turns t to each key in turn, taking durations[i] seconds for key i
	public static IEnumerator Rotation(Transform t, Quaternion[] keys, float[] durations)
	{
		for (int i = 0; i < keys.Length; i++)
		{
			Quaternion start = t.rotation;
			for (float timer = 0; timer < durations[i] && t; timer += Time.deltaTime)
			{
				t.rotation = Quaternion.Slerp(start, keys[i], timer / durations[i]);
				yield return null;
			}
			if (!t)
			{
				yield break;
			}
			t.rotation = keys[i];
		}
	}

	// moves at speed toward the target without overshooting it, carried along by the pivot's body
	static IEnumerator Drive(Rigidbody limb, Transform pivot, Transform target, float speed, float time)
	{
		Rigidbody carrier = pivot ? pivot.GetComponent<Rigidbody>() : null;
		for (float timer = 0; timer < time && limb; timer += Time.deltaTime)
		{
			Vector3 v = Vector3.ClampMagnitude((target.position - limb.position) / Time.deltaTime, speed);
			limb.velocity = carrier && carrier != limb ? v + carrier.velocity : v;
			yield return new WaitForFixedUpdate();
		}
	}
}
