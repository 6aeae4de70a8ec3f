/*
 * Drives an ostrich character over Photon. Update reads input only on the owning client and sends
 * each action as an RPC to all clients, so every client plays sounds, spawns bombs and animates
 * limbs itself, while only the owner sets the main body's velocity or sends follow-up RPCs. A jump
 * in the air spends one of five flaps and, after a short buffer, starts a glide. The sprint key
 * turns a glide or an airborne state into a dive bomb, and a grounded state into a charge. The
 * second ability roots the bird and fires bombs along the camera until it is used again. The flags
 * glideing, diveBombing, charging, sniping and casting are shared by Update and the coroutines,
 * and they decide which inputs are accepted.
 */
using UnityEngine;
using System.Collections;

public class Ostrich : Animal {
	public Rigidbody oHead;
	public GameObject eggBomb;
	public GameObject diveTrigger;
	/// <summary>
	/// PECK through RIGHTLEGBACK are child indices into animationHolder, whose child transforms are
	/// passed to SingleSpeedAnimate as poses.
	/// </summary>
	private int PECK = 0;
	private int LEFTFLAP = 1;
	private int RIGHTFLAP = 2;
	private int LEFTLEGBACK = 3;
	private int RIGHTLEGBACK = 4;
	/// <summary>
	/// Air flaps left. JumpMove resets this to 5 on a grounded jump and only the owner decrements
	/// it, so it is tracked on the owning client.
	/// </summary>
	private int flaps = 5;
	public Transform buttShootPos;
	private float flapHeight = 10.0f;
	private float flapSpeed = 35.0f;
	private float flapTime = .5f;
	private float peckTime = .5f;
	private float peckSpeed = 50.0f;
	/// <summary>
	/// Slerp time used while gliding or charging; origSlerpTime saved in Awake is restored by
	/// StopGlide and StopCharging.
	/// </summary>
	private float newSlerpTime = 1.0f;
	private float wingSpread = 2.50f;
	public AudioSource flapSound;
	public AudioSource glideSound;
	public AudioSource[] fartSounds; 
	public AudioSource diveSound;
	public AudioSource chargeSound;
	/// <summary>
	/// glideing becomes true only after the StartGlide delay; bufferGlide lets StopGlide cancel a
	/// glide that is still waiting.
	/// </summary>
	bool glideing = false;
	bool bufferGlide = false;
	float origSlerpTime;
	bool diveBombing = false;
	bool charging = false;
	bool sniping = false;
	protected override void Awake(){
		base.Awake ();
		// Captured after base.Awake so StopGlide and StopCharging can restore the look speed after
		// newSlerpTime was applied.
		origSlerpTime = mouseLook.slerpTime;
	}
	
	// Update is called once per frame
	protected override void Update() {
		// Only the owner with an active body reads input; a disabled body on an owned player falls
		// to the quit check below.
		if (phoView.isMine && body.enabled) {
			grounded = body.CheckGrounded ();
			// With both arm limbs disconnected, flapping and gliding stop working and the basic
			// attack becomes HeadAttack.
			if (body.dcedLimbs [raLIMB] && body.dcedLimbs [laLIMB]) {
				lostArms = true;
			}
			if (playerControlled) {
				aimDir = cam.transform.forward;
				if (mySquad.Count > 0) {
					MoveSquad(myInput.forwardButton);
				}
				// The else-if chain accepts at most one action per frame, with priority jump, jump
				// release, sprint, E, R, then mouse.
				if (myInput.jumpButton && !cooldown [2] && !diveBombing && !sniping) {
					phoView.RPC ("JumpMove", PhotonTargets.All);
				} else if (myInput.jumpButtonUp && !cooldown [2] && !diveBombing) {
					phoView.RPC ("StopJumpMove", PhotonTargets.All);
				} else if (myInput.shiftButton && !cooldown [1] && !diveBombing && !sniping) {
					phoView.RPC ("SprintMove", PhotonTargets.All);
					StartCoroutine (SetCooldown (1));
				} else if (myInput.eButton && !cooldown [3] && !diveBombing && !sniping) {
					if (quickCast) {
						displayAimerRanged (0);
						phoView.RPC ("AbilityOne", PhotonTargets.All, aimSpot, aimDir);
						StartCoroutine (SetCooldown (3));
					} else {
						displayAimerRanged (0);
						if (myInput.mouseLeft) {
							phoView.RPC ("AbilityOne", PhotonTargets.All, aimSpot, aimDir);
							StartCoroutine (SetCooldown (3));
						}
					}
				} else if (myInput.rButton && !cooldown [4] && !casting && !diveBombing) {
					if (quickCast) {
						mouseLook.InstantRotate ();
						displayAimerRanged (1);
						phoView.RPC ("AbilityTwo", PhotonTargets.All, aimSpot, aimDir);
						StartCoroutine (SetCooldown (4));
					} else {
						displayAimerRanged (1);
						if (myInput.mouseLeft) {
							phoView.RPC ("AbilityTwo", PhotonTargets.All, aimSpot, aimDir);
							StartCoroutine (SetCooldown (4));
						}
					}
				} else if (myInput.mouseLeft && !cooldown [0] && !casting && !diveBombing && !sniping) {
					mouseLook.InstantRotate ();
					if (!lostArms) {
						phoView.RPC ("BasicAttack", PhotonTargets.All);
					} else {
						phoView.RPC ("HeadAttack", PhotonTargets.All);
					}
					StartCoroutine (SetCooldown (0));
				}
			}
		} else if (phoView.isMine && !body.enabled && playerControlled){
			if (!checkingQuit) {
				StartCoroutine (WaitToSeeIfPlayerQuit ());
			}
		}
	}
	[PunRPC]
	protected override void AbilityOne(Vector3 aim, Vector3 dir){
		// Runs on every client, so each client spawns its own bomb half a unit above the body;
		// only the owner's copy is marked mine.
		GameObject newBomb = (GameObject)Instantiate(eggBomb, body.main.transform.position + Vector3.up*.5f, transform.rotation);
		OstrichBomb bScript = newBomb.GetComponent<OstrichBomb> ();
		fartSounds[Random.Range(0, fartSounds.Length)].Play();
		bScript.team = team;
		if (phoView.isMine) {
			bScript.mine = true;
		}
	}

	[PunRPC]
	protected override void AbilityTwo(Vector3 aim, Vector3 dir){
		// Only the grounded owner starts a snipe, and StartSnipe then runs everywhere; while
		// sniping, each client stops locally.
		if (!sniping && grounded && phoView.isMine) {
			phoView.RPC ("StartSnipe", PhotonTargets.All);
		} else if (sniping) {
			StopSniping();
		}
	}


	[PunRPC]
	protected override void HeadAttack(){
		BasicAttack ();
	}

	[PunRPC]
	public override void RandomAnimation(){}

	[PunRPC]
	protected override void JumpMove(){
		// In the air with arms, every client starts the glide delay, but only the owner spends a
		// flap and sends Flap. After five flaps, jumping still glides but gives no extra lift.
		if (!grounded && !lostArms) {
			if (phoView.isMine && flaps > 0) {
				flaps -= 1;
				phoView.RPC ("Flap", PhotonTargets.All);
			}
			StartCoroutine (StartGlide (.25f));
		} else if (grounded) {
			flaps = 5;
			jump.Play ();
			if (phoView.isMine) {
				body.Jump ();
			}
		}
		// The base jump handling runs only when the character leads a squad.
		if (mySquad.Count > 0) {
			base.JumpMove();
		}
	}

	[PunRPC]
	public void StopJumpMove(){
		StopGlide ();
	}

	[PunRPC]
	public void Flap(){
		flapSound.Play();
		Transform[] lArmToPass =  animationHolder.GetChild(LEFTFLAP).transform.GetComponentsInChildren<Transform>();
		StartCoroutine(SingleSpeedAnimate (bodyParts.lHand, bodyParts.lHand.transform.parent.parent, lArmToPass, flapSpeed, null, 1, false, flapTime));
		Transform[] rArmToPass =  animationHolder.GetChild(RIGHTFLAP).transform.GetComponentsInChildren<Transform>();
		StartCoroutine(SingleSpeedAnimate (bodyParts.rHand, bodyParts.rHand.transform.parent.parent, rArmToPass, flapSpeed, null, 1, false, flapTime));
		
		Transform[] lLegToPass =  animationHolder.GetChild(LEFTLEGBACK).transform.GetComponentsInChildren<Transform>();
		StartCoroutine(SingleSpeedAnimate (bodyParts.lFoot, bodyParts.lFoot.transform.parent.parent, lLegToPass, flapSpeed, null, 1, false, flapTime));
		Transform[] rLegToPass =  animationHolder.GetChild(RIGHTLEGBACK).transform.GetComponentsInChildren<Transform>();
		StartCoroutine(SingleSpeedAnimate (bodyParts.rFoot, bodyParts.rFoot.transform.parent.parent, rLegToPass, flapSpeed, null, 1, false, flapTime));
		// Only the owner moves the body: an instant velocity change of flapHeight along -up, the
		// same axis Glideee uses as its travel direction.
		if (phoView.isMine) {
			body.main.AddForce (-body.main.transform.up * flapHeight * 1.0f, ForceMode.VelocityChange);
		}
	}
	[PunRPC]
	protected override void BasicAttack(){
		basic.Play();
		Transform[] armToPass =  animationHolder.GetChild(PECK).transform.GetComponentsInChildren<Transform>();
		// The peck animates the head with basicTrigger and uses peckSpeed for peckTime.
		StartCoroutine(SingleSpeedAnimate (oHead, oHead.transform.parent.parent, armToPass, peckSpeed, basicTrigger, 1, false, peckTime));
	}

	[PunRPC]
	protected override void SprintMove(){
		// When gliding, the sprint RPC has already reached every client, so each one dives
		// locally. When airborne but not gliding, the owner sends DiveBombRPC. When grounded, the
		// owner starts a charge only if at least one leg limb is still attached.
		if (glideing) {
			StopGlide ();
			StartCoroutine(DiveBomb());
		} else if (!grounded) {
			if (phoView.isMine) {
				phoView.RPC ("DiveBombRPC", PhotonTargets.All);
			}
		} else if (grounded && !charging) {
			if (!body.dcedLimbs[rlLIMB] || !body.dcedLimbs[llLIMB]){
				if (phoView.isMine) {
					phoView.RPC ("StartChargeee", PhotonTargets.All);
				}
			}
		}

	}

	/// <summary>
	/// Waits time seconds. If StopGlide clears bufferGlide during the wait, no glide starts. For
	/// example, releasing jump within 0.25 s of an air jump gives only the flap.
	/// </summary>
	IEnumerator StartGlide(float time){
		bufferGlide = true;
		float timer = 0.0f;
		while (timer < time) {
			timer += Time.deltaTime;
			
			if (!bufferGlide){
				yield break;
			}
			yield return null;
		}
		if (!bufferGlide) {
			yield break;
		}
		casting = true;
		glideing = true; StartCoroutine(Glideee ());
	}

	IEnumerator Glideee(){
		mouseLook.slerpTime = newSlerpTime;
		// Each frame until StopGlide or arm loss: the owner drives the body at 40 along -up, and
		// the hands spread at wingSpread*10 = 25 in opposite directions.
		while (glideing && !lostArms) {
			Vector3 bodyVeloc = -body.main.transform.up * 40.0f;
			if (phoView.isMine) {
				body.main.velocity = bodyVeloc;
			}
			if (!glideSound.isPlaying){
				glideSound.Play();
			}
			Vector3 handVeloc = body.main.transform.right * wingSpread*10.0f;
			bodyParts.rHand.velocity = handVeloc;
			bodyParts.lHand.velocity = -handVeloc;
			
			Vector3 feetVeloc = body.main.transform.up * wingSpread;
			bodyParts.lFoot.velocity = feetVeloc;
			bodyParts.rFoot.velocity = feetVeloc;
			bodyParts.lHip.velocity = feetVeloc;
			bodyParts.rHip.velocity = feetVeloc;
			oHead.velocity = (-body.main.transform.up + Vector3.down*.50f).normalized*wingSpread + bodyVeloc;
			yield return null;
		}
		glideSound.Stop();
		// glideing is still true when the loop ends through arm loss, so SprintMove takes its
		// gliding branch and turns the glide into a dive.
		if (lostArms) {
			SprintMove();
		}
	}



	void StopGlide(){
		casting = false;
		glideing = false;
		bufferGlide = false;
		mouseLook.slerpTime = origSlerpTime;
	}


	
	[PunRPC]
	public void DiveBombRPC(){
		StartCoroutine(DiveBomb());
	}

	IEnumerator DiveBomb(){
		RigidbodyConstraints rbC = body.main.constraints;
		diveBombing = true;
		// Pitches the body 90 degrees about its x axis before falling.
		body.main.transform.rotation *= Quaternion.Euler(90f, 0f, 0f);
		float stretch = 40.0f;
		float timer = 0.0f;
		int layer_mask = LayerMask.GetMask("Ground");
		// The springTrigger is parented to the head so it travels with the dive; only the owner's
		// copy gets team, attacker and mine.
		GameObject g = (GameObject)Instantiate (springTrigger);
		g.transform.parent = oHead.transform;
		g.transform.localPosition = Vector3.zero;
		if (phoView.isMine) {
			Trigger tScript = g.GetComponent<Trigger> ();
			tScript.team = team;
			tScript.attacker = body.main.gameObject;
			tScript.mine = true;
		}
		diveSound.Play();
		RaycastHit hit;
		// Phase one falls at 80 downward until a radius-1 sphere cast finds the Ground layer
		// within 2 units, or after 5 seconds.
		while(!Physics.SphereCast(body.main.transform.position, 1, Vector3.down, out hit, 2, layer_mask)) {
			bodyParts.lFoot.velocity = Vector3.down*stretch;
			bodyParts.rFoot.velocity = Vector3.down*stretch;
			bodyParts.lHip.velocity = Vector3.down*stretch;
			bodyParts.rHip.velocity = Vector3.down*stretch;
			oHead.velocity = Vector3.down*stretch + body.main.velocity;
			if (phoView.isMine) {
				body.main.velocity = Vector3.down*80.0f;
			}
			if (timer > 5.0f) {
				break;
			}
			timer += Time.deltaTime;
			yield return null;
		}
		diveSound.Stop();
		timer = 0.0f;
		// Phase two keeps pushing down for one more second before the trigger is removed and
		// diveBombing clears, which re-enables input.
		while (timer < 1.0f) {
			timer +=Time.deltaTime;
			bodyParts.lFoot.velocity = Vector3.down*stretch;
			bodyParts.rFoot.velocity = Vector3.down*stretch;
			bodyParts.lHip.velocity = Vector3.down*stretch;
			bodyParts.rHip.velocity = Vector3.down*stretch;
			oHead.velocity = Vector3.down*stretch + body.main.velocity;
			if (phoView.isMine) {
				body.main.velocity = Vector3.down*80.0f;
			}
			yield return null;
		}
		Destroy (g);
		body.main.constraints = rbC;
		diveBombing = false;
	}

	[PunRPC]
	public void StartChargeee(){
		StartCoroutine(Chargeee());
	}

	IEnumerator Chargeee(){
		chargeSound.Play();
		mouseLook.slerpTime = newSlerpTime;
		charging = true;
		casting = true;
		RigidbodyConstraints rbC = body.main.constraints;
		// Freezing Y keeps the charge level; the saved constraints are restored after the loop.
		body.main.constraints = rbC | RigidbodyConstraints.FreezePositionY;
		float timer = 0.0f;
		int layer_mask = LayerMask.GetMask("Ground");
		GameObject g = (GameObject)Instantiate (springTrigger);
		g.transform.parent = oHead.transform;
		g.transform.localPosition = Vector3.zero;
		Trigger t = g.GetComponent<Trigger> ();
		t.team = team;
		if (phoView.isMine) {
			t.attacker = body.main.gameObject;
			t.mine = true;
		}
		RaycastHit hit;
		// Runs until a sphere cast from 2 units up along -up finds Ground within 1 unit, or
		// StopCharging clears charging. The owner sends StopCharging once it leaves the ground.
		while(!Physics.SphereCast(body.main.transform.position + Vector3.up*2.0f, 1, -body.main.transform.up, out hit, 1, layer_mask) && charging) {
			if (!grounded && phoView.isMine) {
				phoView.RPC("StopCharging", PhotonTargets.All);
			}
			timer += Time.deltaTime;
			Vector3 bodyVeloc = -body.main.transform.up * 40.0f;
			if (phoView.isMine) {
				body.main.velocity = bodyVeloc;
			}
			Vector3 handVeloc = body.main.transform.right * wingSpread*10.0f;
			bodyParts.rHand.velocity = handVeloc;
			bodyParts.lHand.velocity = -handVeloc;
			
			Vector3 hipVeloc = body.main.transform.up * wingSpread;
			bodyParts.lHip.velocity = hipVeloc;
			bodyParts.rHip.velocity = hipVeloc;
			// timer cycles every 0.5 s: in the first 0.25 s the left foot pushes with the body
			// velocity, and in the next 0.25 s the right foot does, which alternates the steps.
			if (timer > .5f) {
				timer = 0.0f;
			} else if (timer > .25f) {
				bodyParts.rFoot.velocity = bodyVeloc + -body.main.transform.up*wingSpread;
				bodyParts.lFoot.velocity = -body.main.transform.up*wingSpread;
			} else {
				bodyParts.lFoot.velocity = bodyVeloc + -body.main.transform.up*wingSpread;
				bodyParts.rFoot.velocity = -body.main.transform.up*wingSpread;
			}
			oHead.velocity = (-body.main.transform.up + Vector3.down*.50f).normalized*wingSpread + -body.main.transform.up * 40.0f;
			yield return null;
		}
		// A ground hit ends the loop with charging still true, so the state is reset here on each
		// client.
		if (charging) {
			StopCharging();
		}
		Destroy (g);
		body.main.constraints = rbC;
	}
	[PunRPC]
	public void StopCharging(){
		charging = false;
		casting = false;
		mouseLook.slerpTime = origSlerpTime;
		chargeSound.Stop();
	}
	[PunRPC]
	public void StartSnipe(){
		StartCoroutine (BootySniper(body.main.transform.position));
	}

	IEnumerator BootySniper(Vector3 headPos){
		// Each frame, pins the head one unit below the start position and zeroes the body
		// velocity. Basic cooldown slot 0 is set to 0.75 s while sniping and restored afterwards.
		sniping = true;
		RigidbodyConstraints rbC = body.main.constraints;
		if (phoView.isMine) {
			// Called once here and again in StopSniping, so the two calls stay paired on the
			// owner.
			mouseLook.FlippityFlop ();
		}
		float startCool = cooldowns [0];
		cooldowns [0] = .75f;
		while (sniping) {
			oHead.transform.position = headPos - Vector3.up;
			body.main.velocity = Vector3.zero;
			if (phoView.isMine) {
				// Fires when E or the left mouse button is held and slot 0 is not cooling down;
				// ShootBomb starts that cooldown on every client.
				if (myInput.eButton || myInput.mouseLeft){
					if (!cooldown[0]){
						phoView.RPC("ShootBomb", PhotonTargets.All, cam.transform.forward);
					}
				}
			}
			
			yield return null;
		}
		cooldowns [0] = startCool;
		if (sniping) {
			StopSniping();
		}
		body.main.constraints = rbC;
	}

	[PunRPC]
	public void ShootBomb(Vector3 dir){
		fartSounds[Random.Range(0, fartSounds.Length)].Play();
		StartCoroutine (SetCooldown (0));
		// Spawns at buttShootPos with constraints cleared and a 35 impulse along the camera
		// direction, and sets alwaysExplode.
		GameObject newBomb = (GameObject)Instantiate(eggBomb, buttShootPos.position, transform.rotation);
		newBomb.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.None;
		newBomb.GetComponent<Rigidbody> ().AddForce (dir * 35.0f, ForceMode.Impulse);
		OstrichBomb bScript = newBomb.GetComponent<OstrichBomb> (); 
		bScript.alwaysExplode = true;
		bScript.team = team;
		if (phoView.isMine) {
			bScript.mine = true;
		}
	}

	void StopSniping(){
		sniping = false;
		if (phoView.isMine) {
			mouseLook.FlippityFlop ();
		}
	}
}
