using System.Collections;
using UnityEngine;

/// <summary>
/// Base of every human, animal and squad member: team, network view, death and the hits that
/// triggers send by name. The hits act on the LegMovement on this root; Squad overrides them for
/// its SquadMovement.
/// </summary>
public abstract class Character : MonoBehaviour
{
	public int team;
	public PhotonView phoView;
	public bool dead;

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
}
