using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class LegMovement : MonoBehaviour
{
	public bool isHuman;
	public Rigidbody[] feets;
	public HingeJoint[] legs;
	protected JointSpring[] legSprings;
	public HingeJoint[] calfs;
	protected JointSpring[] calfSprings;
	[HideInInspector]
	public Rigidbody main;
	// timer for leg movement
	private float moveTimer = 0;
	// the point where the mass center will be set
	public Transform massCenter;
	// if the animal / person is disabled
	protected bool disabled;
	// the timer for stuff
	protected float timer;
	// the amount of the ground
	private float groundDistance;
	// the torso of the human if needed
	private Transform torso;
	// the offset for the torso, used so the camera can't move
	private Vector3 torsoOff;
	// the speed of the person / animal
	public float speed = 8;
	public float distanceToGround = 3.5f;
	public float heightFactor = 1;
	public float jumpHeight = 500;
	// if they're sprinting, is 1 if they aren't, is 1.25 if they are
	public  float running = 1;
	// if the player is human
	private Human human;
	protected Animal animal;
	// sound of the animal starting movement
	private AudioClip initialAudio;
	// the input amount of the player
	[HideInInspector]
	public OurInputManager myInput;
	public bool player2;
	// the mask for the ground
	private int layerMask;
	// mouse look script, needed to disable turn animations while climbing
	protected MouseLook m;
	// the main capsule collider of the animal
	private CapsuleCollider col;
	// list of locked feet
	private List<Rigidbody> lockedFeet = new List<Rigidbody>();
	// which limbs are detached
	public bool[] dcedLimbs = new bool[]{false, false, false, false, false};
	// how many hits each limb can take
	public int[] limbHealths = new int[]{1, 1, 1, 1, 1};
	// the directions that limbs should be blown off towards
	public string[] directions = new string[]{"UP", "LEFT", "RIGHT", "LEFT", "RIGHT"};
	// the photon view for networking
	[HideInInspector]
	public PhotonView phoView;
	// sounds
	public AudioSource[] legSounds;
	public AudioSource jumpSound;
	public AudioSource[] jumpVoices;
	public AudioSource[] limbLossSounds;
	public AudioSource heavyBreathing;
	// original speed
	private float origSpeed;
	// how many times they've jumped in the air
	private int jumps;

	public SkinnedMeshRenderer[] limbMeshes;
	public SkinnedMeshRenderer[] bodyMeatMeshes;
	public GameObject[] limbCols;
	public GameObject[] limbs;
	public int limbCount = 5;


	private int limbsLost;
	private int HEADLIMB;

	void Awake()
	{
		// Caches components
		m = GetComponent<MouseLook>();
		phoView = GetComponent<PhotonView>();
		main = transform.Find("Armature").GetComponent<Rigidbody>();

		// Sets up leg spring array
		legSprings = new JointSpring[legs.Length];
		calfSprings = new JointSpring[calfs.Length];

		for (int i = 0; i < legs.Length; i++)
		{
			legSprings[i] = legs[i].spring;
		}

		for (int i = 0; i < calfs.Length; i++)
		{
			calfSprings[i] = calfs[i].spring;
		}

		// Sets the center of mass
		main.centerOfMass = main.transform.InverseTransformPoint(massCenter.position);

		// Sets up the capsule collider for disconnect
		col = main.gameObject.GetComponent<CapsuleCollider>();

		// Checks for animal or human
		if (!isHuman)
		{
			animal = GetComponent<Animal>();
			layerMask = LayerMask.GetMask("Ground", "Default", "Stairs");
		}
		else
		{
			// For humans the ground-check distance comes from the collider radius instead of the
			// inspector value.
			distanceToGround = main.GetComponent<CapsuleCollider>().radius * 100;
			human = GetComponent<Human>();
		}

		// Disables until it needs to be enabled. Enables OnMine()
		enabled = false;

		// Sets the original speed
		origSpeed = speed;
	}

	void Start()
	{
		// Player inpts
		if (player2)
		{
		}
		else
		{
			myInput = Player1Input.instance;
		}
	}


	// Player animations and movement
	protected virtual void Update()
	{
		if (!disabled)
		{
			GetControls();

			// Gets velocity
			Vector3 velocity = Vector3.ClampMagnitude(-main.transform.up * myInput.forwardButton + main.transform.right * myInput.rightButton, 1f) * speed;

			// Checks for jumping - otherwise will bug and be very high velocity
			if (velocity.y > 0.5f && Mathf.Abs(velocity.y) > Mathf.Abs(main.velocity.y))
			{
				velocity = new Vector3(velocity.x, velocity.y, velocity.z);
			}
			else
			{
				velocity = new Vector3(velocity.x, main.velocity.y, velocity.z);
			}

			// Checks if animal is grounded - this is why we made the animal boolean
			if (animal)
			{
				// if grounded or climbing, move
				if (animal.grounded || m.climbing)
				{
					main.velocity = velocity;
				}
			}
			else
			{
				// move
				main.velocity = velocity;
			}

			// Moves the legs around
			MoveLegs();
		}
	}

    // Used for movement during the air (adding extra boost)
	protected virtual void FixedUpdate()
	{
		// Air control is for animals only; animal and m must exist for anything that is not a
		// human.
		if (!human)
		{
			// Unlike Update this normalises, so any non-zero input gives full strength: speed 8
			// gives 32 units/s² of air acceleration.
			var v = (-main.transform.up * myInput.forwardButton + main.transform.right * myInput.rightButton).normalized * speed * 4;
			if (!animal.grounded && !m.climbing)
			{
				main.AddForce(v, ForceMode.Acceleration);
			}
		}
	}

	// Goes through the movement of the legs
	public virtual void MoveLegs()
	{
		// The timer helps with the forward / backward leg movement
		timer += Time.deltaTime * running;

		// This moves the legs sytematically depending on the size and a few other factors
		// it moves from 90 to -90 pretty quick
		float legValue = Mathf.PingPong(timer * 500, 180) - 90;

		// Front and back
		if (myInput.forwardButton != 0)
		{
			if (heavyBreathing)
			{
				if (!heavyBreathing.isPlaying)
				{
					heavyBreathing.Play();
				}
				heavyBreathing.loop = true;
			}

			if (legSounds.Length > 0)
			{
				for (int i = 0; i < legSounds.Length; i++)
				{
					// Restarts a step sound only once it has played past 0.2 s, so steps do not
					// retrigger every frame; the leg's axis z sign picks which half of the swing
					// counts as a footfall.
					if (!legSounds[i].isPlaying || legSounds[i].time > 0.2f)
					{
						// If the leg swings far enough and the feet are grounded, play a sound
						if ((legValue * legs[i].axis.z) > 70 && CheckGrounded())
						{
							legSounds[i].Play();
						}
					}
				}
			}

			// Moves the legs a certain position depending on what input was pressed
			for (int i = 0; i < legSprings.Length; i++)
			{
				legSprings[i].targetPosition = -myInput.forwardButton * legValue;
				legs[i].spring = legSprings[i];
			}

			// Moves calves quite opposite of the legs
			for (int i = 0; i < calfSprings.Length; i++)
			{
				// Calves always take the negative magnitude, so they bend one way whatever the
				// input sign.
				calfSprings[i].targetPosition = -Mathf.Abs(myInput.forwardButton * legValue);
				calfs[i].spring = calfSprings[i];
			}
		}
		// Side to side movement (All you need is left / right, really, but back / forth is nice to have)
		else if (myInput.rightButton != 0)
		{
			if (heavyBreathing)
			{
				if (!heavyBreathing.isPlaying)
				{
					heavyBreathing.Play();
				}
				heavyBreathing.loop = true;
			}

			for (int i = 0; i < legSprings.Length; i++)
			{
				legSprings[i].targetPosition = -myInput.rightButton * legValue;
				legs[i].spring = legSprings[i];
			}

			for (int i = 0; i < calfSprings.Length; i++)
			{
				calfSprings[i].targetPosition = -Mathf.Abs(myInput.rightButton * legValue);
				calfs[i].spring = calfSprings[i];
			}
		}
		else
		{
			if (heavyBreathing)
			{
				heavyBreathing.loop = false;
			}
		}

		// If not pressed, resets the leg movement
		if (myInput.forwardButton == 0 && myInput.rightButton == 0)
		{
			for (int i = 0; i < legSprings.Length; i++)
			{
				legSprings[i].targetPosition = 0;
				legs[i].spring = legSprings[i];
			}

			for (int i = 0; i < calfSprings.Length; i++)
			{
				calfSprings[i].targetPosition = 0;
				calfs[i].spring = calfSprings[i];
			}

			// Resetting the timer makes every new stride start from the -90 end of the swing.
			timer = 0;
		}
	}

	// alternative to the above for special animations
	public virtual void MoveLegs(float input)
	{
		// animates legs
		timer += Time.deltaTime;

		float legValue = Mathf.PingPong(timer * 500, 180) - 90;

		for (int i = 0; i < legSprings.Length; i++)
		{
			legSprings[i].targetPosition = -input * legValue;
			legs[i].spring = legSprings[i];
		}

		for (int i = 0; i < calfSprings.Length; i++)
		{
			calfSprings[i].targetPosition = -Mathf.Abs(input * legValue);
			calfs[i].spring = calfSprings[i];
		}
	}

	// sets inputs
	protected void GetControls()
	{
		// Backward input is capped at 0.75 and sideways at ±0.75, so forward is the only
		// full-speed direction.
		myInput.forwardButton = Mathf.Clamp(myInput.forwardButton, -0.75f, 1f);
		myInput.rightButton = Mathf.Clamp(myInput.rightButton, -0.75f, 0.75f);

		if (myInput.shiftButton)
		{
			running = 1.25f;
		}
		else
		{
			running = 1;
		}
	}

	// checks grounded for jumps
	// returns boolean for if they're grounded or not
	public bool CheckGrounded()
	{
		int mask = LayerMask.GetMask("Ground", "Default", "Stairs");
		RaycastHit hit;

		if (isHuman)
		{
			// Humans cast straight down from the first child of the torso; animals cast from 3
			// units above the torso along its -forward axis, which follows the 90° tilt.
			return Physics.SphereCast(main.transform.GetChild(0).position, 1f, -Vector3.up, out hit, distanceToGround + 0.75f, mask);
		}
		return Physics.SphereCast(main.transform.position + Vector3.up * 3, 1f, -main.transform.forward, out hit, distanceToGround, mask);
	}



	// animates the animal, mostly for external animations
	public void animateLegs(float f)
	{
		float legValue = Mathf.PingPong(Time.time * 500, 180) - 90;

		for (int i = 0; i < legSprings.Length; i++)
		{
			legSprings[i].targetPosition = -f * legValue;
			legs[i].spring = legSprings[i];
		}

		for (int i = 0; i < calfSprings.Length; i++)
		{
			calfSprings[i].targetPosition = -Mathf.Abs(f * legValue);
			calfs[i].spring = calfSprings[i];
		}

		if (f != 0)
		{
			if (heavyBreathing)
			{
				if (!heavyBreathing.isPlaying)
				{
					heavyBreathing.Play();
				}

				heavyBreathing.loop = true;
			}

			if (legSounds.Length > 0)
			{
				for (int i = 0; i < legSounds.Length; i++)
				{
					if (!legSounds[i].isPlaying || legSounds[i].time > 0.2f)
					{
						// If the leg swings far enough and the feet are grounded, play a sound
						if ((legValue * legs[i].axis.z) > 70 && CheckGrounded())
						{
							legSounds[i].Play();
						}
					}
				}
			}
		}
		else
		{
			if (heavyBreathing)
			{
				heavyBreathing.loop = false;
			}
		}
	}

	// sets a speed boost
	// increases speed for a bit, then lowers it to def again
	// this is used as easter eggs just giving speed buffs
	public IEnumerator SpeedBoost(float time, float amountMult)
	{
		float timer = 0;
		// Takes effect from origSpeed, not the current speed, so it overrides a TempSlow in
		// progress and resets the speed at the end.
		speed = origSpeed * amountMult;

		while (timer < time)
		{
			yield return new WaitForSeconds(0);
			timer += Time.deltaTime;
		}

		speed = origSpeed;
	}

	// disables the legs on command for a defined time period
	// good for things like when you're dead
	public IEnumerator Disable(float time)
	{
		float timer = 0;
		disabled = true;

		while (timer < time)
		{
			yield return new WaitForSeconds(0);
			timer += Time.deltaTime;
		}

		disabled = false;
	}

	// moves the mega ragdoll afterwards
	public IEnumerator DisableMega(float time)
	{
		if (human)
		{
			human.MegaTempRagdoll();
		}
		else
		{
			animal.MegaTempRagdoll();
		}

		float timer = 0;
		disabled = true;

		while (timer < time)
		{
			yield return new WaitForSeconds(0);
			timer += Time.deltaTime;
		}

		disabled = false;

		if (human)
		{
			human.UnMegaTempRagdoll();
		}
		else
		{
			animal.UnMegaTempRagdoll();
		}
	}

	// jumps
	public void Jump() {
		// resets velocity to 0
		main.velocity = new Vector3(main.velocity.x, 0, main.velocity.z);

		// jumps the person
		main.AddForce(Vector3.up * jumpHeight, ForceMode.Impulse);

		// if the feet are locked, counts down towards being unlocked
		if (lockedFeet.Count > 0) {
			// Three jumps while any foot is pinned free the most recently pinned foot on every
			// client.
			jumps ++;

			// unlocks the last locked foot
			if (jumps >= 3) {
				phoView.RPC("UnlockFoot", PhotonTargets.All, lockedFeet.Count - 1);
				// reset jumps
				jumps = 0;
			}
		}
	}

	// sound of a player jumping
	[PunRPC]
	public void PlayJumpSound () {
		if (jumpSound) {
			jumpSound.Play();
		}

		if (jumpVoices.Length > 0){
			jumpVoices[Random.Range(0, jumpVoices.Length)].Play();
		}
	}



	// pops off all limbs
	public void PopAllLimbs()
	{
		DisconnectLimb(4, false);
		DisconnectLimb(1, false);
		DisconnectLimb(2, false);
		DisconnectLimb(HEADLIMB, false);
	}


	// locks a foot onto something while its being thrown
	public void LockFoot(Vector3 input) {
		// whether the animal is out of limbs
		if (limbsLost != limbCount - 1) {
			// creates list of feet that are available to be locked
			List<Rigidbody> nearFeet = new List<Rigidbody>();

			// goes through each foot and adds them to the list
			for (int i = 0; i < feets.Length; i ++) {
				if (!lockedFeet.Contains(feets[i]) && !dcedLimbs[i + 1]) {
					nearFeet.Add(feets[i]);
				}
			}

			// picks the first foot as a plceholder, closest foot will be selected later
			Rigidbody foot = nearFeet.Count > 0 ? nearFeet[0] : null;

			// goes through the list to find the closest foot to the position
			// then moves it to the point to lock it
			for (int i = 0; i < nearFeet.Count; i ++) {
				if (Vector3.Distance(input, nearFeet[i].position) < Vector3.Distance(input, foot.position)) {
					foot = nearFeet[i];
				}
			}

			// makes sure the foot exists, and then locks it till jumped
			if (foot != null) {
				// Freezing every axis and clearing the parent pins the foot in world space until
				// UnlockFoot puts it back.
				lockedFeet.Add(foot);
				// locks in all axises
				lockedFeet[lockedFeet.Count - 1].constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
				// disconnects from parent
				lockedFeet[lockedFeet.Count - 1].transform.parent = null;
				// sets the position
				lockedFeet[lockedFeet.Count - 1].transform.position = input;
			}
		}
		// if it is, blows of it's head and locks that down
		else {
			Rigidbody foot = limbCols[HEADLIMB].GetComponent<Rigidbody>();
			lockedFeet.Add(foot);
			lockedFeet[lockedFeet.Count - 1].constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			lockedFeet[lockedFeet.Count - 1].transform.parent = null;
			lockedFeet[lockedFeet.Count - 1].transform.position = input;

			DisconnectLimb(HEADLIMB, true);
		}
	}



	// when a player jumps while holding feet down, when all complete, this is called to remove the lock
	[PunRPC]
	void UnlockFoot(int id) {
		if (id < 0 || id >= lockedFeet.Count) {
			return;
		}

		// finds the foot
		Rigidbody foot = lockedFeet[id];

		if (lockedFeet.Contains(foot)) {
			// checks each foot in the animal
			for (int i = 0; i < feets.Length; i ++) {
				// this is important to detach limb from animal
				if (foot == feets[i]) {
					// Always acts on the last entry in the list rather than on id; the two match
					// only when id is the last index, which is what Jump sends.
					lockedFeet[lockedFeet.Count - 1].constraints = RigidbodyConstraints.None;

					// this fixes a bug where sometimes the foot would move up when the limb is detached
					lockedFeet[lockedFeet.Count - 1].transform.parent = lockedFeet[lockedFeet.Count - 1].GetComponent<HingeJoint>().connectedBody.transform;

					// "disconnects" the limb, but not really
					DisconnectLimb(i + 1, true);
					// removes the foot from the list of locked feet
					lockedFeet.Remove(foot);
				}
			}
		}

		// readds to the parent, fixes bug where feet would lag off
		foot.transform.parent = foot.GetComponent<HingeJoint>().connectedBody.transform;
		foot.constraints = RigidbodyConstraints.None;
	}

	public void ChangeWalkSound(AudioClip c) {
	}

	public void ResetWalkSound() {
	}



	// disconnects all limbs
	// used when we win
	[PunRPC]
	public void BlowOffAllLimbs()
	{
		// applies to each limb
		for (int i = 0; i < limbs.Length; i++)
		{
			// if the limb hasn't been popped off
			if (!dcedLimbs[i])
			{
				BlowOffLimb(i, false);
			}
		}
	}


	
	// disconnects all limbs
	// used when we lose/die
	[PunRPC]
	public void DisconnectAllLimbs()
	{
		
		for (int i = 0; i < limbs.Length; i ++) {
			if (!dcedLimbs[i]) {
				DisconnectLimb(i, false);
			}
		}
	}



	// used when a limb is halfway disconnected, and they're roaring / screaming
	public void BlowOffLimb(int input, bool locked)
	{
		// if the limb hasnt been disconnected
		if (	limbCols[input].GetComponent<CapsuleCollider>().enabled)
		{
			// disables the mesh
			limbMeshes[input].enabled = false;

			// plays a sound for limb detach
			if (limbLossSounds.Length > 0)
			{
				limbLossSounds[Random.Range(0, limbLossSounds.Length)].Play();
			}

			// instantiates the limb graphically
			GameObject temp = Instantiate(limbs[input], main.transform.position, main.transform.rotation);

			// enables the new colliders and disables the cols
			CapsuleCollider[] cols = temp.GetComponentsInChildren<CapsuleCollider>();
			CapsuleCollider[] colsOld = limbCols[input].GetComponentsInChildren<CapsuleCollider>();

			// The same pairing rule applies as in DisconnectLimb: the spawned limb's capsule
			// colliders line up one for one with the attached limb's.
			for (int i = 0; i < cols.Length; i++)
			{
				colsOld[i].enabled = false;
				cols[i].enabled = true;
			}

			// double checking that the head mesh is on
			bodyMeatMeshes[input].enabled = true;

			// moves parent so it's on the root object
			temp.transform.parent = main.transform;
			temp.transform.localPosition = Vector3.zero;
			temp.transform.localEulerAngles = new Vector3(90, 0, 0);

			// disconnects so it doesnt get stuck
			temp.transform.parent = null;

			// swaps the head stuff, including spectator and scripts
			if (input == HEADLIMB)
			{
				// if its an animal, changes poppedHead to match the new head
				if (animal)
				{
					animal.poppedOffHead = temp.transform.GetChild(0).GetChild(0).transform;
				}

				// if its a person, changes eyes to the new head
				if (human)
				{
					human.mouse.enabled = false;
					human.cam.transform.parent = temp.transform.GetChild(0).GetChild(0).transform;
				}

				m.eye.enabled = false;
				m.eye2.enabled = false;
			}

			// blows off limb in direction set int he thing
			if (directions[input] == "UP")
			{
				temp.GetComponentInChildren<Rigidbody>().AddForce(Vector3.up * 50, ForceMode.Impulse);
			}
			else if (directions[input] == "LEFT")
			{
				temp.GetComponentInChildren<Rigidbody>().AddForce(-transform.right * 50, ForceMode.Impulse);
			}
			else if (directions[input] == "RIGHT")
			{
				temp.GetComponentInChildren<Rigidbody>().AddForce(transform.right * 50, ForceMode.Impulse);
			}
			else if (directions[input] == "BACKWARD")
			{
				// BACKWARD and FORWARD push along the body's up axis because the torso is tilted
				// 90°, so its up axis points along the walking direction.
				temp.GetComponentInChildren<Rigidbody>().AddForce(transform.up * 50, ForceMode.Impulse);
			}
			else if (directions[input] == "FORWARD")
			{
				temp.GetComponentInChildren<Rigidbody>().AddForce(-transform.up * 50, ForceMode.Impulse);
			}

			// sets the limb to be disconnected - used for locking
			dcedLimbs[input] = true;
		}
	}

	// disconnects the limb
	// different from above in that it's blowing off a limb meant to be recovered
	[PunRPC]
	public void DisconnectLimb(int input, bool locked)
	{
		if (!IsLimbIndex(input))
		{
			return;
		}

		// if the limb hasnt been disconnected
		if (limbCols[input].GetComponent<CapsuleCollider>().enabled && !dcedLimbs[input])
		{
			// disables the mesh
			limbMeshes[input].enabled = false;


			// if its a human, drops items if needed
			if (isHuman) {
				human.BasicDropItem(input);
			}


			// plays a sound for limb detach
			if (limbLossSounds.Length > 0)
			{
				limbLossSounds[Random.Range(0, limbLossSounds.Length)].Play();
			}

			// instantiates the limb graphically
			GameObject temp = Instantiate(limbs[input], main.transform.position, main.transform.rotation);


			// if the code calls for the limb to be locked, locks the limb
			if (locked && lockedFeet.Count > 0) {
				temp.GetComponentInChildren<Limb>().LockLimb(lockedFeet[lockedFeet.Count - 1].transform.position);
				temp.GetComponentInChildren<BoxCollider>().enabled = false;
			}



			// enables the new colliders and disables the cols
			CapsuleCollider[] cols = temp.GetComponentsInChildren<CapsuleCollider>();
			CapsuleCollider[] colsOld = limbCols[input].GetComponentsInChildren<CapsuleCollider>();

			// Colliders are paired by order, so the spawned prefab and the attached limb must have
			// the same number of capsule colliders in the same order; more on the prefab side
			// throws.
			for (int i = 0; i < cols.Length; i++)
			{
				colsOld[i].enabled = false;
				cols[i].enabled = true;
			}


			// double checking that the head mesh is on
			bodyMeatMeshes[input].enabled = true;

			// moves parent so it's on the root object
			temp.transform.parent = main.transform;
			// Parenting and then unparenting places the copy at the torso with a fixed 90° x tilt
			// in the torso's frame, then lets it move freely in world space.
			temp.transform.localPosition = Vector3.zero;
			temp.transform.localEulerAngles = new Vector3(90, 0, 0);

			// disconnects so it doesnt get stuck
			temp.transform.parent = null;

			// swaps the head stuff, including spectator and scripts
			if (input == HEADLIMB)
			{
				// if its an animal, changes poppedHead to match the new head
				if (animal)
				{
					animal.poppedOffHead = temp.transform.GetChild(0).GetChild(0).transform;
				}

				// if its a person, changes eyes to the new head
				if (human)
				{
					human.mouse.enabled = false;
					human.cam.transform.parent = temp.transform.GetChild(0).GetChild(0).transform;
				}

				m.eye.enabled = false;
				m.eye2.enabled = false;
			}


			// if both of the 2 main limbs are gone, shrinks the main cols
			// makes it so they cant move too much when limbless
			if (!limbCols[0].GetComponent<CapsuleCollider>().enabled && !limbCols[1].GetComponent<CapsuleCollider>().enabled && isHuman) {
				// Only for humans with both limb 0 and limb 1 off; ReconnectLimb restores height
				// 0.041 and centre z 0.021 when either comes back.
				CapsuleCollider col = main.GetComponent<CapsuleCollider>();

				col.height = 0.025f;
				col.center = new Vector3(0, 0, 0.03f);
			}




			// sets the limb to be disconnected - used for locking
			dcedLimbs[input] = true;
			// limbsLost goes back down when ReconnectLimb puts the limb back on.
			limbsLost ++;

			// if lost all limbs, shrinks thge main cols
			// makes it so they cant move too much when limbless
			if (limbsLost == limbCount - 1) {
				NoLegs();
			}

			// if it's the head, then we ragdoll, because we're limbless
			if (input == HEADLIMB)
			{
				if (animal)
				{
					animal.Ragdoll();
				}
				else if (human)
				{
					human.Die();
				}
			}
		}
	}

	// reconnects a limb to an animal
	public IEnumerator ReconnectLimb(Limb input)
	{
		// disables dcd boolean so limb can be possibly recon on next death
		dcedLimbs[input.limbNumber] = false;

		// if the limb has been disconnected
		if (!limbCols[input.limbNumber].GetComponent<CapsuleCollider>().enabled)
		{
			limbsLost --;

			// enables main col boost if it coming back
			if (isHuman && input.limbNumber <= 1) {
				CapsuleCollider col = main.GetComponent<CapsuleCollider>();

				col.height = 0.041f;
				col.center = new Vector3(0, 0, 0.021f);
			}


			// time the limb takes to move from its thrown location
			// to the limb it is replacing on the animal
			float timer = 0;

			// whereever the limb is now
			Vector3 rootStart = input.transform.position;

			// in the 0.25 seconds, moves the limb to the posiition
			// using lerp to smooth it out
			while (timer < 0.25f)
			{
				// timer * 4 goes from 0 to 1 across the 0.25 s, so the limb reaches its slot on
				// the last frame or just short of it.
				input.transform.position = Vector3.Lerp(rootStart, limbCols[input.limbNumber].transform.position, timer * 4);
				timer += Time.deltaTime;
				yield return null;
			}


			// hides the stump mesh
			bodyMeatMeshes[input.limbNumber].enabled = false;

			// goes through each part of the limb
			CapsuleCollider[] tempCols = input.gameObject.GetComponentsInChildren<CapsuleCollider>();
			CapsuleCollider[] tempLimbCols = limbCols[input.limbNumber].GetComponentsInChildren<CapsuleCollider>();

			// Colliders are paired by order with the thrown limb's; the thrown one must have at
			// least as many.
			for (int i = 0; i < tempLimbCols.Length; i ++) {
				tempLimbCols[i].enabled = true;
				tempLimbCols[i].transform.position = tempCols[i].transform.position;
				tempLimbCols[i].transform.rotation = tempCols[i].transform.rotation;
			}


			// turns the real limb back on
			limbMeshes[input.limbNumber].enabled = true;


			// An item is dropped and picked up again by view id when an arm comes back.
			if (human && (input.limbNumber == human.raLIMB || input.limbNumber == human.laLIMB)) {
				if (human.headItem) {
					int id = human.headItem.GetComponent<PhotonView>().viewID;
					human.headItem.BasicDrop();
					human.PickUp(id);
				}
			}


			// destroys the thrown limb object
			Destroy(input.transform.root.gameObject);
			yield return null;
		}
		else
		{
			yield return null;
		}
	}



	// damages the limb that is closest to the contact point
	// the raycast springs can be quite small if the height of the animal
	// is at a multiplier and the gun shoots into their body
	public void LoseLimbHealth(Vector3 hitPoint, int damage)
	{
		// var to store the distance between the hit point and the limb collider
		// they'll compare it to the other limbs each time
		float[] distance = new float[limbCount];
		// Slot 0 is given a huge distance so GetMinInd only picks it when every other limb is
		// already detached; a real hit never prefers it over an attached limb.
		distance[0] = 1e6f;

		// for every limb
		for (int i = 1; i < limbCount; i++) {
			// Each distance is measured to the limb collider's own position, so on a scaled body
			// the nearest limb can be a poor match for where the hit landed.
			distance[i] = Vector3.Distance(hitPoint, limbCols[i].gameObject.transform.position);	
		}


		if (animal) {
			// if not dead
			if (!animal.dead)
			{
				// if the animal hasn't run out of limbs, damages the closest limb to the contact point
				if (limbsLost != limbCount - 1)
				{
					int limbID = GetMinInd(distance);
					phoView.RPC("RPCLoseLimbHealth", PhotonTargets.AllBuffered, limbID, damage);
				}
				// otherwise damages the head
				else
				{
					phoView.RPC("RPCLoseLimbHealth", PhotonTargets.AllBuffered, HEADLIMB, damage);
				}
			}
		}
		else if (human) {
			if (!human.dead)
			{
				// if the player hasn't run out of limbs, damages the closest limb to the contact point
				if (limbsLost != limbCount - 1)
				{
					int limbID = GetMinInd(distance);
					phoView.RPC("RPCLoseLimbHealth", PhotonTargets.AllBuffered, limbID, damage);
				}
				// otherwise damages the head
				else
				{
					phoView.RPC("RPCLoseLimbHealth", PhotonTargets.AllBuffered, HEADLIMB, damage);
				}
			}
		}
	}

	// reduces the limb health on a limb
	[PunRPC]
	public void RPCLoseLimbHealth(int limbID, int damage)
	{
		// Runs on every client through a buffered RPC, so late joiners replay the same damage and
		// end up with matching health values; out-of-range ids are dropped.
		if (limbID < 0 || limbID >= limbHealths.Length)
		{
			return;
		}

		// depletes the limb, if the limb is 0 or less, disconnects it
		limbHealths[limbID] -= damage;

		// Only the owning client sends the disconnect, so a limb at zero health is removed once
		// per view rather than once per client that received the damage.
		if (limbHealths[limbID] <= 0 && phoView.isMine)
		{
			phoView.RPC("DisconnectLimb", PhotonTargets.AllBuffered, limbID, false);
		}
	}





	// whether an index refers to a limb in all limb arrays
	private bool IsLimbIndex(int index)
	{
		// Every limb array is indexed by the same limb number, so an index is usable only if it
		// fits the shortest of them; an RPC with a stale or out-of-range id is ignored instead of
		// throwing.
		return index >= 0 && index < limbCols.Length && index < dcedLimbs.Length && index < limbMeshes.Length && index < limbs.Length && index < bodyMeatMeshes.Length;
	}


	// shrinks the main collider once all limbs are detached
	void NoLegs()
	{
		CapsuleCollider col = main.GetComponent<CapsuleCollider>();

		// Halves the radius and pushes the centre out by half again along z; a centre of (0, 0,
		// 0.02) becomes (0, 0, 0.03). Calling this twice shrinks it again, so it relies on the
		// equality test in DisconnectLimb firing once.
		col.radius *= 0.5f;
		col.center = new Vector3(col.center.x, col.center.y, col.center.z * 1.5f);
	}


	// used to find the lowest index of a float array
	int GetMinInd(float[] input)
	{
		// sets the return value as sorta a placeholder
		int ind = 0;

		// goes through each limb
		for (int i = 1; i < input.Length; i++)
		{
			// makes sure the limb is still attached
			if (input[i] < input[ind] && !dcedLimbs[i] || dcedLimbs[ind] && !dcedLimbs[i])
			{
				// changes the returning index
				ind = i;
			}
		}

		// returns the index that is lowest
		return ind;
	}


	// little easter egg that makes the animal slower for a bit
	// decreases speed by an amount, waits a time, then increases speed back to orrect amount
	public IEnumerator TempSlow(float amount, float time) {
		// if the animal can even move to begin with
		if (speed > 0) {
			// Undoes by adding the same amount back, so overlapping SpeedBoost or PermaSlow calls
			// can leave a different final speed.
			speed -= amount;

			yield return new WaitForSeconds(time);

			speed += amount;
		}
		else {
			yield return null;
		}
	}


	// permantely slows down speed by an amount
	// used for an item that lowers their overall speed
	public void PermaSlow(float amount) {
		origSpeed -= amount;
		speed = origSpeed;
	}
}
