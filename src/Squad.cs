using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the babies that follow an alpha. The alpha moves them (Animal.MoveSquad) and calls
/// their moves; hits go to the SquadMovement instead of a LegMovement.
/// </summary>
public abstract class Squad : Character
{
	public SquadMovement body;
	[HideInInspector]
	public Animal alpha;
	[HideInInspector]
	public LegMovement alphaBody;
	// network movement, off while riding and destroyed on a death lunge
	public RigidbodyMovementSync rbMove;

	// each child holds the pose targets of one move
	public Transform animationHolder;
	public BodyParts bodyParts;
	public GameObject abOneTrigger;

	// how long a brief ragdoll lasts
	public float ragdollTime = 1f;
	// seconds between the owner's position re-syncs
	public float syncTime = 5f;
	float syncTimer;

	// ragdoll parts made kinematic while riding the alpha
	List<Rigidbody> stiffened = new List<Rigidbody>();
	bool riding;

	protected override void Awake()
	{
		base.Awake();
		if (!body)
		{
			body = GetComponent<SquadMovement>();
		}
	}

	protected virtual void Update()
	{
		// back from the alpha's back or pouch: loosen up and follow again
		if (riding && body.main.transform.parent == transform)
		{
			riding = false;
			for (int i = 0; i < stiffened.Count; i++)
			{
				stiffened[i].isKinematic = false;
			}
			stiffened.Clear();
			if (rbMove)
			{
				rbMove.enabled = true;
			}
			body.disabled = dead;
		}

		// the owner corrects the other copies now and then
		if (phoView.isMine && !dead && !body.disabled)
		{
			syncTimer += Time.deltaTime;
			if (syncTimer >= syncTime)
			{
				syncTimer = 0f;
				phoView.RPC("RPCSync", PhotonTargets.Others, body.main.position);
			}
		}
	}

	// joins the alpha's squad: same team, then the legs start following
	public virtual void SetAlpha(Animal a)
	{
		alpha = a;
		alphaBody = a.body;
		team = a.team;
		body.InitializeMovement();
	}

	#region moves
	public abstract void SprintMove();

	public abstract void JumpMove();

	[PunRPC]
	public abstract void AbilityOne(Vector3 spot);

	[PunRPC]
	public abstract void AbilityTwo(Vector3 spot);

	[PunRPC]
	public abstract void RandomAnimation();
	#endregion

	#region ragdoll
	// limp for a moment, then upright again
	protected void TempRagdoll()
	{
		StartCoroutine(Limp(ragdollTime));
	}

	IEnumerator Limp(float time)
	{
		MegaTempRagdoll();
		yield return body.Disable(time);
		if (body.main)
		{
			UnMegaTempRagdoll();
		}
	}

	// dead for good
	public override void Ragdoll()
	{
		dead = true;
		RemoveFromSquad();
		body.disabled = true;
		body.main.isKinematic = false;
		body.main.constraints = RigidbodyConstraints.None;
	}

	// rides the alpha as one piece: the loose parts follow the body
	protected void MakeMoreRigid()
	{
		riding = true;
		Rigidbody[] rbs = body.main.GetComponentsInChildren<Rigidbody>();
		for (int i = 0; i < rbs.Length; i++)
		{
			if (!rbs[i].isKinematic)
			{
				rbs[i].isKinematic = true;
				stiffened.Add(rbs[i]);
			}
		}
	}

	public void RemoveFromSquad()
	{
		if (alpha)
		{
			alpha.mySquad.Remove(this);
		}
	}
	#endregion

	#region hits on the squad body
	protected override Rigidbody Main()
	{
		return body.main;
	}

	public override void LoseLimb(Vector3 hitPoint, int damage)
	{
		body.LoseLimbSquad(hitPoint, damage);
	}

	// a baby's speed follows its alpha's, so food does not slow it
	[PunRPC]
	public override void GetFat(float amount)
	{
	}

	[PunRPC]
	public override void Explode()
	{
		if (dead)
		{
			return;
		}
		body.BlowOffAllLimbs();
		Ragdoll();
	}

	[PunRPC]
	public override void SlowMe(float amount, float time)
	{
		StartCoroutine(body.TempSlow(amount, time));
	}

	[PunRPC]
	public override void StunMe(float time)
	{
		StartCoroutine(body.Disable(time));
	}

	protected override void MegaStun(float time)
	{
		StartCoroutine(Limp(time));
	}
	#endregion
}
