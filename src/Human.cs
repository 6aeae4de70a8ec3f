using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A player's human. The owner reads the input and sends what it does to every client by RPC, so
/// every copy picks up, uses and throws the same items. Limb slots follow body.dcedLimbs: 0 head,
/// 1 left foot, 2 right foot, 3 left hand, 4 right hand.
/// </summary>
public class Human : Character
{
	public LegMovement body;
	public Camera cam;
	public MouseLook mouse;
	[HideInInspector]
	public OurInputManager myInput;
	// set by ControlHuman: only the human this client controls acts on input
	bool controlled;

	// Held items
	public Item headItem;
	public Item heldItemRight;
	public Item heldItemLeft;
	public Item rightFootItem;
	public Item leftFootItem;
	public Item twoHandedItem;

	// Where the items sit
	public Transform rightHandHolder;
	public Transform leftHandHolder;
	public Transform headPos;
	public Transform rightShoe;
	public Transform leftShoe;

	// Animated parts, each a child of the joint it swings around
	public Rigidbody rightArm;
	public Rigidbody leftArm;
	public Rigidbody head;

	// Poses: the children of each parent are the targets in order
	public Transform[] animationParents;
	public int RIGHTSWING = 0;
	public int LEFTSWING = 1;

	// Fist damage trigger
	public GameObject basicTrigger;
	public float punchCooldown = 0.5f;

	// Cooldown slots: left mouse, right mouse
	public bool[] cooldown = new bool[] { false, false };
	public int BASIC = 0;
	public int BASIC2 = 1;

	// Arm slots in body.dcedLimbs
	public int laLIMB = 3;
	public int raLIMB = 4;

	// Items and interactables in reach, once for each body part touching them, newest last
	List<GameObject> inReach = new List<GameObject>();
	// raised arms: left, right
	bool[] armsUp = new bool[2];

	protected override void Awake()
	{
		base.Awake();
		// every copy holds the input, as the items read it (Sprayer)
		myInput = Player1Input.instance;
		if (!body)
		{
			body = GetComponent<LegMovement>();
		}
		if (!mouse)
		{
			mouse = GetComponent<MouseLook>();
		}

		// Look and camera stay off until ControlHuman
		mouse.enabled = false;
		cam.enabled = false;
	}

	void Start()
	{
		if (GameManager.instance)
		{
			GameManager.instance.AddHuman(gameObject);
		}
	}

	// this client takes the human
	public void ControlHuman()
	{
		controlled = true;
		body.enabled = true;
		mouse.enabled = true;
		cam.enabled = true;
	}

	// owner's input
	void Update()
	{
		if (!controlled || dead)
		{
			return;
		}
		// what is gone (a limb put back) or held leaves the offer
		ShowOffer();

		// jumps from the ground
		if (myInput.jumpButton && !ragdolled && body.CheckGrounded())
		{
			body.Jump();
			phoView.RPC("PlayJumpSound", PhotonTargets.All);
		}

		// keys 1-4: left hand, right hand, left foot, right foot
		if (myInput.button1)
		{
			UseSlot(laLIMB);
		}
		else if (myInput.button2)
		{
			UseSlot(raLIMB);
		}
		else if (myInput.button3)
		{
			UseSlot(1);
		}
		else if (myInput.button4)
		{
			UseSlot(2);
		}

		// mouse buttons use the hands
		if (myInput.mouseLeft && !cooldown[BASIC])
		{
			cooldown[BASIC] = true;
			phoView.RPC("UseLeft", PhotonTargets.All, cam.transform.forward);
		}
		if (myInput.mouseRight && !cooldown[BASIC2])
		{
			cooldown[BASIC2] = true;
			phoView.RPC("UseRight", PhotonTargets.All, cam.transform.forward);
		}
	}

	// raised arms point along the camera
	void FixedUpdate()
	{
		if (armsUp[0])
		{
			Aim(leftArm);
		}
		if (armsUp[1])
		{
			Aim(rightArm);
		}
	}

	void Aim(Rigidbody arm)
	{
		Transform shoulder = arm.transform.parent;
		Vector3 target = shoulder.position + cam.transform.forward * Vector3.Distance(shoulder.position, arm.position);
		arm.velocity = (target - arm.position) * 10;
	}

	bool NoArms()
	{
		return body.dcedLimbs[raLIMB] && body.dcedLimbs[laLIMB];
	}

	// the item a limb slot holds
	Item ItemAt(int limb)
	{
		if (limb == 0)
		{
			return headItem;
		}
		if (limb == 1)
		{
			return leftFootItem;
		}
		if (limb == 2)
		{
			return rightFootItem;
		}
		if (limb == laLIMB)
		{
			return heldItemLeft;
		}
		if (limb == raLIMB)
		{
			return heldItemRight;
		}
		return null;
	}

	// a limb's key: throws what it holds, otherwise takes what is in reach
	void UseSlot(int limb)
	{
		// with both arms gone the hands' items go on the head
		if ((limb == laLIMB || limb == raLIMB) && NoArms())
		{
			limb = 0;
		}

		if (ItemAt(limb))
		{
			phoView.RPC("DropItem", PhotonTargets.All, limb, cam.transform.forward);
			return;
		}

		GameObject obj = Offered();
		if (!obj)
		{
			return;
		}
		Limb l = obj.GetComponent<Limb>();
		Item item = obj.GetComponent<Item>();
		bool lost = body.dcedLimbs[limb] && limb != 0;

		if (l)
		{
			// a missing limb goes back on, any other is a club for the hands
			if (body.dcedLimbs[l.limbNumber] || (!lost && (limb == laLIMB || limb == raLIMB)))
			{
				phoView.RPC("PickUpLimb", PhotonTargets.All, l.limbNumber, obj.transform.position, limb);
			}
		}
		else if (item)
		{
			bool footSlot = limb == 1 || limb == 2;
			if (!lost && (item.TYPE == "FOOT") == footSlot)
			{
				phoView.RPC("PickUpItem", PhotonTargets.All, obj.GetComponent<PhotonView>().viewID, limb);
			}
		}
		else if (obj.GetComponent<Interactable>())
		{
			obj.GetComponent<PhotonView>().RPC("Interact", PhotonTargets.All);
		}
	}

	public void SetInteractable(GameObject obj)
	{
		inReach.Add(obj);
		ShowOffer();
	}

	public void RemoveInteractable(GameObject obj)
	{
		if (inReach.Remove(obj))
		{
			ShowOffer();
		}
	}

	// the newest thing in reach that nobody holds
	GameObject Offered()
	{
		inReach.RemoveAll(o => o == null || o.transform.root.GetComponent<Human>() != null);
		return inReach.Count > 0 ? inReach[inReach.Count - 1] : null;
	}

	// names what the keys would take
	void ShowOffer()
	{
		if (phoView.isMine && UIManager.instance)
		{
			GameObject obj = Offered();
			UIManager.instance.SetVisionText(obj ? obj.name : "");
		}
	}

	[PunRPC]
	void PickUpItem(int viewID, int limb)
	{
		PhotonView v = PhotonView.Find(viewID);
		if (v)
		{
			Equip(v.GetComponent<Item>(), limb);
		}
	}

	// limbs are local copies on every client: takes the nearest one nobody holds
	[PunRPC]
	void PickUpLimb(int limbNumber, Vector3 pos, int limb)
	{
		Limb found = null;
		foreach (Limb l in FindObjectsOfType<Limb>())
		{
			if (l.limbNumber == limbNumber && !l.transform.root.GetComponent<Human>() && (!found || Vector3.Distance(l.transform.position, pos) < Vector3.Distance(found.transform.position, pos)))
			{
				found = l;
			}
		}
		if (!found)
		{
			return;
		}

		if (body.dcedLimbs[limbNumber])
		{
			RemoveInteractable(found.gameObject);
			StartCoroutine(body.ReconnectLimb(found));
		}
		else
		{
			Equip(found, limb);
		}
	}

	// re-equips an item by its view, in the first free hand
	public void PickUp(int viewID)
	{
		Item item = PhotonView.Find(viewID).GetComponent<Item>();
		if (headItem == item)
		{
			headItem = null;
		}
		Equip(item, body.dcedLimbs[raLIMB] ? laLIMB : raLIMB);
	}

	// puts an item in a limb slot
	void Equip(Item item, int limb)
	{
		item.myHuman = this;
		// head items count as right so the left holder is not mirrored
		item.isRight = limb == 0 || limb == 2 || limb == raLIMB;
		item.team = team;
		item.Equip();

		// fixed items (doors) are only toggled
		if (item.transform.root != transform)
		{
			return;
		}
		if (limb == 0)
		{
			headItem = item;
		}
		else if (limb == 1)
		{
			leftFootItem = item;
		}
		else if (limb == 2)
		{
			rightFootItem = item;
		}
		else if (limb == laLIMB)
		{
			heldItemLeft = item;
		}
		else
		{
			heldItemRight = item;
		}
	}

	// throws the item of a limb slot along dir
	[PunRPC]
	void DropItem(int limb, Vector3 dir)
	{
		Item item = ItemAt(limb);
		if (item)
		{
			item.Drop(dir);
		}
	}

	// drops the item of a limb slot where it is
	[PunRPC]
	public void BasicDropItem(int limb)
	{
		Item item = ItemAt(limb);
		if (limb == 0)
		{
			headItem = null;
		}
		if (item)
		{
			item.BasicDrop();
		}
	}

	[PunRPC]
	void UseLeft(Vector3 dir)
	{
		Use(false, dir);
	}

	[PunRPC]
	void UseRight(Vector3 dir)
	{
		Use(true, dir);
	}

	// uses a hand's item, or its fist; without arms the head
	void Use(bool right, Vector3 dir)
	{
		int slot = right ? BASIC2 : BASIC;
		cooldown[slot] = true;
		Item item;

		if (NoArms())
		{
			item = headItem;
			if (item)
			{
				item.UseHead(dir);
			}
			else
			{
				HeadSwing(basicTrigger);
			}
		}
		else if (body.dcedLimbs[right ? raLIMB : laLIMB])
		{
			cooldown[slot] = false;
			return;
		}
		else
		{
			item = right ? heldItemRight : heldItemLeft;
			if (item && right)
			{
				item.UseItemRight(dir);
			}
			else if (item)
			{
				item.UseItemLeft(dir);
			}
			else if (right)
			{
				PunchRight(basicTrigger);
			}
			else
			{
				PunchLeft(basicTrigger);
			}
		}

		// a gun or sprayer in a hand frees its slot itself when done
		if (NoArms() || !(item is Gun || item is Sprayer))
		{
			StartCoroutine(Cooldown(slot, item ? item.cooldown : punchCooldown));
		}
	}

	IEnumerator Cooldown(int slot, float time)
	{
		yield return new WaitForSeconds(time);
		cooldown[slot] = false;
	}

	// the pose targets of an animation parent
	Transform[] Poses(int index)
	{
		return animationParents[index].GetComponentsInChildren<Transform>();
	}

	public void PunchRight(GameObject trigger)
	{
		StartCoroutine(SingleSpeedAnimate(rightArm, rightArm.transform.parent, Poses(RIGHTSWING), 30, trigger, 1, false, 0.15f));
	}

	public void PunchLeft(GameObject trigger)
	{
		StartCoroutine(SingleSpeedAnimate(leftArm, leftArm.transform.parent, Poses(LEFTSWING), 30, trigger, 1, false, 0.15f));
	}

	// swings to the end of the pose
	public void BatSwing(GameObject trigger, bool right)
	{
		Rigidbody arm = right ? rightArm : leftArm;
		Transform[] targets = Poses(right ? RIGHTSWING : LEFTSWING);
		StartCoroutine(SingleSpeedAnimate(arm, arm.transform.parent, targets, 20, trigger, targets.Length - 1, false, 0.3f));
	}

	// swings the head to one side
	public void HeadSwing(GameObject trigger)
	{
		Transform[] targets = Poses(Random.Range(0, 2) == 0 ? RIGHTSWING : LEFTSWING);
		StartCoroutine(SingleSpeedAnimate(head, head.transform.parent, targets, 20, trigger, targets.Length - 1, false, 0.3f));
	}

	// raises the gun arm, shoots, then lowers it
	public IEnumerator GunShot(bool right)
	{
		Gun gun = (right ? heldItemRight : heldItemLeft) as Gun;
		ArmUp(right);
		yield return new WaitForSeconds(0.5f + (gun ? gun.shootCool : 0));
		if (gun)
		{
			gun.StopShooting();
		}
		else
		{
			ArmDown(right);
		}
	}

	public void ArmUp(bool right)
	{
		armsUp[right ? 1 : 0] = true;
	}

	public void ArmDown(bool right)
	{
		armsUp[right ? 1 : 0] = false;
	}

	// the head is gone
	public void Die()
	{
		Ragdoll();
	}

	// dies: drops everything, goes limp for good and the round is checked
	public override void Ragdoll()
	{
		if (dead)
		{
			return;
		}
		for (int i = 0; i < 5; i++)
		{
			BasicDropItem(i);
		}
		MegaTempRagdoll();
		dead = true;
		body.enabled = false;
		armsUp[0] = armsUp[1] = false;
		if (GameManager.instance)
		{
			GameManager.instance.HumanDeath();
		}
	}
}
