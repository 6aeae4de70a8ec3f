using System.Collections;
using UnityEngine;

/// <summary>
/// Base of every human, animal and squad member: team, network view, death, the hits that
/// triggers send by name and the pose animations. The hits act on the LegMovement on this root;
/// Squad overrides them for its SquadMovement. A pose animation pushes a limb Rigidbody by velocity
/// toward the pose Transforms under an animation parent; the parent itself is element 0 of the
/// targets (GetComponentsInChildren lists it first), so the poses start at 1.
/// </summary>
public abstract class Character : MonoBehaviour
{
	public int team;
	public PhotonView phoView;
	public bool dead;
	// limp for a while (LegMovement.DisableMega)
	public bool ragdolled;
	RigidbodyConstraints upright;

	protected virtual void Awake()
	{
		// Caches the view so scripts reading phoView in Start find it
		phoView = GetComponent<PhotonView>();
	}

	// goes limp for good (death)
	public abstract void Ragdoll();

	// the torso the knocks push
	protected virtual Rigidbody Main()
	{
		return GetComponent<LegMovement>().main;
	}

	// damages the limb closest to the hit, called on the attacker's client
	public virtual void LoseLimb(Vector3 hitPoint, int damage)
	{
		GetComponent<LegMovement>().LoseLimbHealth(hitPoint, damage);
	}

	// permanently slows down
	[PunRPC]
	public virtual void GetFat(float amount)
	{
		GetComponent<LegMovement>().PermaSlow(amount);
	}

	// blows off every limb and dies
	[PunRPC]
	public virtual void Explode()
	{
		if (dead)
		{
			return;
		}
		GetComponent<LegMovement>().BlowOffAllLimbs();
		Ragdoll();
	}

	// slows down for a time
	[PunRPC]
	public virtual void SlowMe(float amount, float time)
	{
		StartCoroutine(GetComponent<LegMovement>().TempSlow(amount, time));
	}

	// legs stop for a time
	[PunRPC]
	public virtual void StunMe(float time)
	{
		StartCoroutine(GetComponent<LegMovement>().Disable(time));
	}

	// legs stop and the body goes limp for a time
	protected virtual void MegaStun(float time)
	{
		StartCoroutine(GetComponent<LegMovement>().DisableMega(time));
	}

	[PunRPC]
	public void KnockUp(float force, float time)
	{
		Main().AddForce(Vector3.up * force, ForceMode.Impulse);
		StunMe(time);
	}

	[PunRPC]
	public void KnockMeBack(Vector3 dir, float force, float time)
	{
		Main().AddForce(dir * force, ForceMode.Impulse);
		StunMe(time);
	}

	[PunRPC]
	public void KnockMeBackMega(Vector3 dir, float force, float time)
	{
		MegaStun(time);
		Main().AddForce(dir * force, ForceMode.Impulse);
	}

	[PunRPC]
	public void KnockUpMega(float force, float time)
	{
		MegaStun(time);
		Main().AddForce(Vector3.up * force, ForceMode.Impulse);
	}

	// goes limp for a while: the torso may fall over
	public void MegaTempRagdoll()
	{
		if (!ragdolled)
		{
			upright = Main().constraints;
		}
		ragdolled = true;
		Main().constraints = RigidbodyConstraints.None;
	}

	public void UnMegaTempRagdoll()
	{
		if (!dead && ragdolled)
		{
			ragdolled = false;
			Main().constraints = upright;
		}
	}

	#region animation
	// drives the limb to targets[index] at speed for at most maxTime, with an optional hit zone of this team on it
	// (keepTrigger: every caller passes false, the hit zone goes when the move ends)
	public IEnumerator SingleSpeedAnimate(Rigidbody limb, Transform pivot, Transform[] targets, float speed, GameObject trigger, int index, bool keepTrigger, float maxTime)
	{
		GameObject hit = null;
		if (trigger)
		{
			hit = Instantiate(trigger, limb.position, limb.rotation);
			hit.transform.parent = limb.transform;
			Trigger t = hit.GetComponent<Trigger>();
			t.team = team;
			// only the owner's copy deals the damage
			if (phoView.isMine)
			{
				t.mine = true;
				t.attacker = limb.gameObject;
			}
		}
		yield return Drive(limb, pivot, targets[index], speed, maxTime);
		if (hit)
		{
			Destroy(hit);
		}
	}

	// drives the limb through every pose in turn, sharing the duration between them
	protected IEnumerator MultiVelocityAnimate(Rigidbody limb, Transform pivot, Transform[] targets, float duration, float speed)
	{
		int first = targets.Length > 1 ? 1 : 0;
		float step = duration / (targets.Length - first);
		for (int i = first; i < targets.Length; i++)
		{
			yield return Drive(limb, pivot, targets[i], speed, step);
		}
	}

	// through the poses and back again to the first one within the duration
	protected IEnumerator MultiVelocityAnimateLoop(Rigidbody limb, Transform pivot, Transform[] targets, float duration, float speed)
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
	protected IEnumerator RotationAnimation(Transform t, Quaternion[] keys, float[] durations)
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
	IEnumerator Drive(Rigidbody limb, Transform pivot, Transform target, float speed, float time)
	{
		Rigidbody carrier = pivot ? pivot.GetComponent<Rigidbody>() : null;
		for (float timer = 0; timer < time && limb; timer += Time.deltaTime)
		{
			Vector3 v = Vector3.ClampMagnitude((target.position - limb.position) / Time.deltaTime, speed);
			limb.velocity = carrier && carrier != limb ? v + carrier.velocity : v;
			yield return new WaitForFixedUpdate();
		}
	}
	#endregion
}
