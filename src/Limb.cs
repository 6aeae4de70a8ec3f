using UnityEngine;

/// <summary>
/// A limb knocked off a body (TYPE "LIMB"). Every client spawns its own copy (its PhotonView is
/// a local one): it is put back on a body missing it (LegMovement.ReconnectLimb) or held and
/// thrown like a hand item.
/// </summary>
public class Limb : Item
{
	// slot in the body's limb arrays
	public int limbNumber;

	bool locked;
	Vector3 lockPos;

	protected override void Start()
	{
		TYPE = "LIMB";
		base.Start();
	}

	// sits in the hand as a hand item does
	public override void Equip()
	{
		TYPE = "HAND";
		base.Equip();
		TYPE = "LIMB";
	}

	// stays where the trap holds it
	protected override void Update()
	{
		if (locked)
		{
			transform.position = lockPos;
		}
	}

	// pins the limb at the trapped foot's spot
	public void LockLimb(Vector3 position)
	{
		locked = true;
		lockPos = position;
		transform.position = position;
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
	}

	// a held limb is swung like a club
	public override void UseItemRight(Vector3 dir)
	{
		myHuman.BatSwing(trigger, true);
	}

	public override void UseItemLeft(Vector3 dir)
	{
		myHuman.BatSwing(trigger, false);
	}

	public override void UseHead(Vector3 dir)
	{
		myHuman.HeadSwing(trigger);
	}
}
