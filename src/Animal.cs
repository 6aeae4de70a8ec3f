using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the alphas (gorilla, kangaroo, ostrich). Each subclass reads its owner's input in its
/// own Update and sends its moves as RPCs; this holds what they share: control hand-over, the
/// squad, cooldowns, aiming and death. Until a player takes control the
/// AnimalAI drives it.
/// </summary>
public abstract class Animal : Character
{
	public LegMovement body;
	public Camera cam;
	public MouseLook mouseLook;
	public AnimalAI ai;
	[HideInInspector]
	public OurInputManager myInput;

	[HideInInspector]
	public bool grounded;
	[HideInInspector]
	public bool playerControlled;
	[HideInInspector]
	public bool casting;
	[HideInInspector]
	public bool animating;
	protected bool lostArms;
	public bool quickCast;

	// where the E/R ability aims, written by displayAimerRanged
	protected Vector3 aimDir;
	protected Vector3 aimSpot;
	// reach of the E and R aim
	public float[] aimRanges = { 30f, 30f };
	// marker shown at aimSpot while aiming
	public GameObject aimer;

	// cooldown slots: 0 basic, 1 sprint, 2 jump, 3 E, 4 R
	public float[] cooldowns = { 1f, 5f, 1f, 5f, 5f };
	[HideInInspector]
	public bool[] cooldown;

	public AudioSource basic;
	public AudioSource jump;
	public GameObject basicTrigger;
	public GameObject abOneTrigger;
	public GameObject abTwoTrigger;
	public GameObject jumpTrigger;
	public GameObject springTrigger;
	public ParticleSystem jumpEffect;

	// each child holds the pose targets of one move
	public Transform animationHolder;
	public BodyParts bodyParts;

	// indices into body.dcedLimbs
	public int raLIMB = 4;
	public int laLIMB = 3;
	public int rlLIMB = 2;
	public int llLIMB = 1;

	// resource paths of the babies this alpha leads
	public string[] squadPrefabs;
	[HideInInspector]
	public List<Squad> mySquad;
	bool squadSpawned;

	public Joint[] joints;
	Rigidbody[] connectedBodies;

	[HideInInspector]
	public Transform poppedOffHead;

	// the player driving this animal, to notice when they leave
	PhotonPlayer controller;
	protected bool checkingQuit;

	protected override void Awake()
	{
		base.Awake();
		if (!body)
		{
			body = GetComponent<LegMovement>();
		}
		if (!mouseLook)
		{
			mouseLook = GetComponent<MouseLook>();
		}
		if (!ai)
		{
			ai = GetComponent<AnimalAI>();
		}
		mySquad = new List<Squad>();
		cooldown = new bool[cooldowns.Length];
		// only the controlling client looks through this animal
		mouseLook.enabled = false;
		SetView(false);
	}

	// each animal reads its owner's input here
	protected abstract void Update();

	void SetView(bool on)
	{
		cam.enabled = on;
		AudioListener listener = cam.GetComponent<AudioListener>();
		if (listener)
		{
			listener.enabled = on;
		}
	}

	public IEnumerator SetCooldown(int slot)
	{
		cooldown[slot] = true;
		yield return new WaitForSeconds(cooldowns[slot]);
		cooldown[slot] = false;
	}

	// aims ability 0 (E) or 1 (R) where the camera looks, and shows the aimer there
	protected void displayAimerRanged(int which)
	{
		RaycastHit hit;
		if (Physics.Raycast(cam.transform.position, cam.transform.forward, out hit, aimRanges[which], LayerMask.GetMask("Ground", "Default")))
		{
			aimSpot = hit.point;
		}
		else
		{
			aimSpot = cam.transform.position + cam.transform.forward * aimRanges[which];
		}
		if (aimer)
		{
			aimer.transform.position = aimSpot;
			aimer.SetActive(true);
			CancelInvoke("HideAimer");
			Invoke("HideAimer", .25f);
		}
	}

	void HideAimer()
	{
		aimer.SetActive(false);
	}

	#region moves
	[PunRPC]
	protected abstract void BasicAttack();

	[PunRPC]
	protected abstract void HeadAttack();

	[PunRPC]
	protected abstract void SprintMove();

	// the squad jumps with its alpha
	[PunRPC]
	protected virtual void JumpMove()
	{
		for (int i = 0; i < mySquad.Count; i++)
		{
			if (!mySquad[i].body.disabled)
			{
				mySquad[i].JumpMove();
			}
		}
	}

	[PunRPC]
	protected abstract void AbilityOne(Vector3 aim, Vector3 dir);

	[PunRPC]
	protected abstract void AbilityTwo(Vector3 aim, Vector3 dir);

	// idle animation, played when the AI asks
	[PunRPC]
	public abstract void RandomAnimation();
	#endregion

	#region control
	// this client takes the animal (and its squad) and tells the others
	public void ControlAnimal()
	{
		// set at once so the AI does not start its own squad meanwhile
		playerControlled = true;
		ai.enabled = false;
		SpawnSquad();
		phoView.RPC("RPCControlAnimal", PhotonTargets.AllBuffered, PhotonNetwork.player);
	}

	[PunRPC]
	public virtual void RPCControlAnimal(PhotonPlayer player)
	{
		controller = player;
		playerControlled = true;
		ai.enabled = false;
		// every animal for itself in a brawl
		if (PhotonNetwork.lobby.Name == "AnimalBrawl" || (PhotonNetwork.room != null && (string)PhotonNetwork.room.customProperties["mode"] == "Brawl"))
		{
			team = phoView.viewID;
			for (int i = 0; i < mySquad.Count; i++)
			{
				mySquad[i].team = team;
			}
		}
		if (player.Equals(PhotonNetwork.player))
		{
			myInput = Player1Input.instance;
			body.enabled = true;
			mouseLook.enabled = true;
			SetView(true);
		}
	}

	// the owner (the controller, or the master for an AI alpha) brings the babies once
	public void SpawnSquad()
	{
		if (squadSpawned || mySquad.Count > 0)
		{
			return;
		}
		squadSpawned = true;
		for (int i = 0; i < squadPrefabs.Length; i++)
		{
			// in a ring around the alpha
			Vector3 spot = transform.position + Quaternion.Euler(0, 360f * i / squadPrefabs.Length, 0) * Vector3.forward * 4f;
			GameObject baby = PhotonNetwork.Instantiate(squadPrefabs[i], spot, Quaternion.identity, 0);
			phoView.RPC("AddSquadMember", PhotonTargets.AllBuffered, baby.GetComponent<PhotonView>().viewID);
		}
	}

	[PunRPC]
	void AddSquadMember(int viewID)
	{
		Squad baby = PhotonView.Find(viewID).GetComponent<Squad>();
		baby.SetAlpha(this);
		mySquad.Add(baby);
	}

	// the owner's squad follows the alpha
	public void MoveSquad(float forward)
	{
		for (int i = 0; i < mySquad.Count; i++)
		{
			mySquad[i].body.MoveSquad(forward);
		}
	}

	// the first baby is about to be sacrificed: it stops following (the caller removes it)
	protected void CallSquadMemberDie()
	{
		mySquad[0].body.SetManualMoving();
	}

	// runs on the owner while the body is off; if the controller has left, the animal dies
	protected IEnumerator WaitToSeeIfPlayerQuit()
	{
		checkingQuit = true;
		yield return new WaitForSeconds(1f);
		if (!dead)
		{
			if (controller == null || Array.IndexOf(PhotonNetwork.playerList, controller) < 0)
			{
				phoView.RPC("DisconnectAllLimbs", PhotonTargets.AllBuffered);
			}
			else
			{
				checkingQuit = false;
			}
		}
	}
	#endregion

	#region ragdoll
	// dead for good: limp body, then the round is checked
	public override void Ragdoll()
	{
		if (dead)
		{
			return;
		}
		dead = true;
		body.enabled = false;
		body.main.constraints = RigidbodyConstraints.None;
		mouseLook.DeathLook();
		if (GameManager.instance)
		{
			GameManager.instance.AlphaDeath();
		}
	}

	protected void SetJointsKinematic(Rigidbody[] rbs, bool kinematic)
	{
		for (int i = 0; i < rbs.Length; i++)
		{
			rbs[i].isKinematic = kinematic;
		}
	}

	// unlinks the joints (remembering their bodies) so the parts can be rescaled
	protected void ResetJointsConnectedBody()
	{
		connectedBodies = new Rigidbody[joints.Length];
		for (int i = 0; i < joints.Length; i++)
		{
			connectedBodies[i] = joints[i].connectedBody;
			joints[i].connectedBody = null;
		}
	}

	protected void SetJointsConnectedBody()
	{
		for (int i = 0; i < joints.Length; i++)
		{
			joints[i].connectedBody = connectedBodies[i];
		}
	}
	#endregion
}
