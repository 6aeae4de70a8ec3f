/*
 * Reads the owning client's input each frame in Update, chooses at most one action by priority,
 * and sends it as a Photon RPC so every client plays the same sound, procedural limb animation and
 * hit trigger. Most actions are coroutines that set the body kinematic and raise casting for their
 * length, then move limbs through spot transforms taken from numbered children of animationHolder.
 * The mySquad list of SquadGorilla members serves as ammunition: while hasBaby is set, the first
 * member can be smashed or thrown, and ReloadSquadrilla then starts GoToBack on the new first
 * member. A jump or a solo death jump arms bufferSmash after a short delay, and the next grounded
 * owner frame in Update turns it into a ground-smash RPC.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Gorilla : Animal
{

    //How fast to swing and how much
    private float swingSpeed = 35f;
    private float swingTime = .2f;
    /// <summary>
    /// Flips between 0 and 1 on every BasicAttack; 0 selects the right hand and 1 the left, so
    /// punches alternate right, left, right.
    /// </summary>
    float swingCount = 0f;

    private float smashSpeed = 70f;
    private float smashTime = .1f;
    private float smashTime2 = .1f;

    //Audio Sources

    public AudioSource chestScream;
    public AudioSource chestPound;
    public AudioSource babyThrow;
    public AudioSource zooicideSmash;

    //chest pound speeds
    private float chestSpeed = 35f;
    private float poundSpeed = 20f;
    private float elbowSpeed = 12.5f;

    /// <summary>
    /// Child indices under animationHolder; each child's transforms are the spots one limb or body
    /// part is moved through by the animation coroutines.
    /// </summary>
    private int LEFTPUNCH = 1;
    private int RIGHTPUNCH = 0;
    private int SMASHRIGHT = 2;
    private int SMASHLEFT = 3;
    private int SMASHMIDDLE = 4;
    private int RIGHTUP = 5;
    private int LEFTUP = 6;
    private int CHESTUP = 7;
    private int RIGHTFOOTOUT = 8;
    private int LEFTFOOTOUT = 9;
    private int RIGHTELBOWUP = 10;
    private int LEFTELBOWUP = 11;
    private int SITDOWNRIGHT = 12;
    private int SITDOWNLEFT = 13;
    private int HEADBUTT = 14;

    /// <summary>
    /// Set by BufferSmash and cleared by SmashGround; while true, the owner's Update fires a ground
    /// smash on the first grounded frame.
    /// </summary>
    private bool bufferSmash;

    public AudioSource groundLand;

    public Transform backSpot;
    public Transform bbLeftHand;
    public Transform bbRightHand;
    public Transform[] legRbSpots;

    /// <summary>
    /// Gates the squad-based smash and throw; set and cleared through SetHasBaby and SetNoBaby and
    /// also cleared by ChestPound.
    /// </summary>
    private bool hasBaby;

    /// <summary>
    /// Runs only on the owning client with an enabled body; other clients act only through the RPCs
    /// sent from here, so logic added in this method will not run for them.
    /// </summary>
    protected override void Update()
    {
        if (phoView.isMine && body.enabled)
        {
            // grounded is refreshed first because both the jump check and the bufferSmash check
            // further down depend on this frame's value.
            grounded = body.CheckGrounded();

            if (playerControlled)
            {
                // Abilities aim along the camera's forward vector, and aimDir follows the view
                // every frame even when nothing fires.
                aimDir = cam.transform.forward;

                if(mySquad.Count > 0)
                {
                    MoveSquad(myInput.forwardButton);
                }

                // The else-if chain lets at most one action start per frame, in the order jump,
                // sprint, E ability, R ability, basic attack; each reads and then starts
                // SetCooldown on its own slot: 2, 1, 3, 4 and 0.
                if (myInput.jumpButton && !cooldown[2] && grounded)
                {
                    phoView.RPC("JumpMove", PhotonTargets.All);
                    StartCoroutine(SetCooldown(2));
                }
                else if (myInput.shiftButton && !cooldown[1])
                {
                    phoView.RPC("SprintMove", PhotonTargets.All);
                    StartCoroutine(SetCooldown(1));
                }
                else if (myInput.eButton && !cooldown[3])
                {
                    // With quickCast the body snaps to the view and the ability fires on the same
                    // frame as the key; otherwise holding E only shows the aimer until a left
                    // click confirms the cast.
                    if (quickCast)
                    {
                        mouseLook.InstantRotate();
                        displayAimerRanged(0);
                        phoView.RPC("AbilityOne", PhotonTargets.All, new object[] { aimSpot, aimDir });
                        StartCoroutine(SetCooldown(3));
                    }
                    else
                    {
                        displayAimerRanged(0);
                        if (myInput.mouseLeft)
                        {
                            phoView.RPC("AbilityOne", PhotonTargets.All, new object[] { aimSpot, aimDir });
                            StartCoroutine(SetCooldown(3));
                        }
                    }
                }
                else if (myInput.rButton && !cooldown[4])
                {
                    if (quickCast)
                    {
                        mouseLook.InstantRotate();
                        displayAimerRanged(1);
                        phoView.RPC("AbilityTwo", PhotonTargets.All, new object[] { aimSpot, aimDir });
                        StartCoroutine(SetCooldown(4));
                    }
                    else
                    {
                        displayAimerRanged(1);
                        if (myInput.mouseLeft)
                        {
                            phoView.RPC("AbilityTwo", PhotonTargets.All, new object[] { aimSpot, aimDir });
                            StartCoroutine(SetCooldown(4));
                        }
                    }
                }
                else if (myInput.mouseLeft && !cooldown[0])
                {
                    // The click is ignored while an ability coroutine has casting set.
                    if (!casting)
                    {
                        mouseLook.InstantRotate();

                        // The punch is used while either arm is still attached; only when both
                        // arms are detached does the gorilla switch to the headbutt.
                        if (!body.dcedLimbs[raLIMB] || !body.dcedLimbs[laLIMB])
                        {
                            phoView.RPC("BasicAttack", PhotonTargets.All);
                        }
                        else
                        {
                            // lostArms limits the doubling to once: the first armless attack
                            // turns, for example, a 0.5 s basic cooldown into 1 s, and later ones
                            // leave it there.
                            if (!lostArms)
                            {
                                cooldowns[0] = cooldowns[0] * 2;
                                lostArms = true;
                            }
                            phoView.RPC("HeadAttack", PhotonTargets.All);
                        }

                        StartCoroutine(SetCooldown(0));
                    }
                }

                // The first grounded frame after BufferSmash has armed the flag sends SmashGround
                // to all clients, and that RPC clears the flag.
                if (bufferSmash && grounded)
                {
                    phoView.RPC("SmashGround", PhotonTargets.All);
                }
            }
        }
        else if (phoView.isMine && !body.enabled && playerControlled && !checkingQuit)
        {
            StartCoroutine(WaitToSeeIfPlayerQuit());
        }
    }

    /// <summary>
    /// Runs on every client through the RPC, so each plays the swing sound and animates the same
    /// hand locally.
    /// </summary>
    [PunRPC]
    protected override void BasicAttack()
    {
        basic.Play();

        if (swingCount == 0)
        {
            if (!body.dcedLimbs[raLIMB])
            {
                Transform[] moveSpots = animationHolder.GetChild(RIGHTPUNCH).transform.GetComponentsInChildren<Transform>();
                StartCoroutine(SingleSpeedAnimate(bodyParts.rHand, bodyParts.rHand.transform.parent.parent, moveSpots, 15f, basicTrigger, moveSpots.Length - 1, false, .5f));
            }
        }
        else
        {
            if (!body.dcedLimbs[laLIMB])
            {
                Transform[] moveSpots = animationHolder.GetChild(LEFTPUNCH).transform.GetComponentsInChildren<Transform>();
                StartCoroutine(SingleSpeedAnimate(bodyParts.lHand, bodyParts.lHand.transform.parent.parent, moveSpots, 15f, basicTrigger, moveSpots.Length - 1, false, .5f));
            }
        }
        // The toggle runs after the hand check on every call, so the next call always tries the
        // other hand.
        swingCount = (swingCount == 0) ? 1 : 0;

    }

    /// <summary>
    /// Drives the neck through the HEADBUTT spots relative to its parent; Update picks this only
    /// once both arms are gone.
    /// </summary>
    [PunRPC]
    protected override void HeadAttack()
    {
        Transform[] moveSpots = animationHolder.GetChild(HEADBUTT).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(SingleSpeedAnimate(bodyParts.neck, bodyParts.neck.transform.parent, moveSpots, 25f, basicTrigger, moveSpots.Length - 1, false, .2f));
    }

    /// <summary>
    /// Starts the leader's chest pound and calls SetChestPound on each squad member on every
    /// client; each mySquad entry must carry a SquadGorilla component.
    /// </summary>
    [PunRPC]
    protected override void SprintMove()
    {
        StartCoroutine(ChestPound());

        for (int i = 0; i < mySquad.Count; i++)
        {
            mySquad[i].GetComponent<SquadGorilla>().SetChestPound();
        }
    }

    /// <summary>
    /// The sound plays on all clients, but only the owner applies the physical jump and arms the
    /// smash buffer.
    /// </summary>
    [PunRPC]
    protected override void JumpMove()
    {
        jump.Play();

        // The Animal jump behaviour is added only when a squad exists; a lone gorilla relies on
        // body.Jump alone.
        if (mySquad.Count > 0)
        {
            base.JumpMove();
        }

        if (phoView.isMine)
        {
            body.Jump();
            StartCoroutine(BufferSmash());
        }
    }

    /// <summary>
    /// With a squad and a baby held, the first member is smashed into the ground; with no squad,
    /// the gorilla smashes alone and then ragdolls. A squad with no baby held does nothing, and aim
    /// and dir are never read.
    /// </summary>
    [PunRPC]
    protected override void AbilityOne(Vector3 aim, Vector3 dir)
    {
        if (mySquad.Count > 0 && hasBaby)
        {
            StartCoroutine(AnimateSmash());
        }
        else if (mySquad.Count <= 0)
        {
            StartCoroutine(AnimateSelfSmash());
        }
    }

    /// <summary>
    /// The 0.25 s delay gives the body time to leave the ground; armed at once, Update could still
    /// see grounded as true at take-off and smash immediately.
    /// </summary>
    IEnumerator BufferSmash()
    {

        yield return new WaitForSeconds(.25f);

        bufferSmash = true;
    }

    /// <summary>
    /// After control passes to a player, GoToBack is started on the first squad member.
    /// </summary>
    [PunRPC]
    public override void RPCControlAnimal(PhotonPlayer player)
    {
        base.RPCControlAnimal(player);

        ReloadSquadrilla();
    }

    /// <summary>
    /// Every client spawns its own jumpTrigger on the body with the team set, but only the owner's
    /// copy gets mine and attacker set.
    /// </summary>
    [PunRPC]
    public void SmashGround()
    {
        bufferSmash = false;

        groundLand.Play();

        jumpEffect.Play();
        // Parenting and then zeroing localPosition centres the trigger on the body's main
        // rigidbody, so it moves with the body.
        GameObject temp = Instantiate(jumpTrigger);
        temp.transform.parent = body.main.transform;
        temp.transform.localPosition = Vector3.zero;
        Trigger tr = temp.GetComponent<Trigger>();
        tr.team = team;
        if (phoView.isMine)
        {
            tr.mine = true;
            tr.attacker = body.main.gameObject;
        }
    }

    /// <summary>
    /// With a baby held, the first squad member is sent CallSquadMemberDie and thrown; with no
    /// squad, the gorilla screams at normal pitch and the owner launches itself at aimSpot. A squad
    /// with no baby held does nothing.
    /// </summary>
    [PunRPC]
    protected override void AbilityTwo(Vector3 aimSpot, Vector3 dir)
    {
        if(mySquad.Count > 0 && hasBaby)
        {
            CallSquadMemberDie();
            StartCoroutine(AnimateThrow(dir));
        }
        else if(mySquad.Count <= 0)
        {
            chestScream.pitch = 1.0f;
            chestScream.Play();
            if (phoView.isMine)
            {
                DeathJump(aimSpot);
            }
        }
    }

    /// <summary>
    /// Lasts 0.9 s with the body kinematic and casting set: the baby leaves the list and the pouch
    /// at once, the hands loop through the smash spots, at 0.6 s the baby's AbilityOne fires at a
    /// point 5 units below the body along its up axis, and at 0.9 s control returns and the next
    /// member is reloaded.
    /// </summary>
    IEnumerator AnimateSmash()
    {
        body.main.isKinematic = true;
        casting = true;

        SquadGorilla tempGorilla = (SquadGorilla)mySquad[0];
        zooicideSmash.Play();
        mySquad.RemoveAt(0);
        tempGorilla.body.disabled = true;
        tempGorilla.LeavePouch(Vector3.zero);
        float time = .3f;

        Transform[] moveSpots = animationHolder.GetChild(SMASHRIGHT).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(MultiVelocityAnimateLoop(bodyParts.rHand, null, moveSpots, time, 60f));

        moveSpots = animationHolder.GetChild(SMASHLEFT).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(MultiVelocityAnimateLoop(bodyParts.lHand, null, moveSpots, time, 60f));

        yield return new WaitForSeconds(time * 2);

        // This is a direct call, not an RPC; it still runs on every client because each one runs
        // this coroutine after receiving AbilityOne.
        tempGorilla.AbilityOne(body.main.transform.position - (body.main.transform.up * 5f));

        yield return new WaitForSeconds(time);

        body.main.isKinematic = false;
        casting = false;
        ReloadSquadrilla();
    }

    /// <summary>
    /// Screams at pitch 1.4 and raises the chest and both hands for 0.6 s. At 0.9 s it spawns
    /// abOneTrigger on the body, then 0.11 s later frees the body and calls Ragdoll, so the solo
    /// smash always ends ragdolled.
    /// </summary>
    IEnumerator AnimateSelfSmash()
    {
        body.main.isKinematic = true;
        casting = true;
        chestScream.pitch = 1.4f;
        chestScream.Play();
        float time = .3f;

        Transform[] moveSpots = animationHolder.GetChild(CHESTUP).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(MultiVelocityAnimate(bodyParts.chest, null, moveSpots, time * 2, 35f));

        moveSpots = animationHolder.GetChild(RIGHTUP).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(MultiVelocityAnimate(bodyParts.rHand, null, moveSpots, time * 2, 35f));

        moveSpots = animationHolder.GetChild(LEFTUP).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(MultiVelocityAnimate(bodyParts.lHand, null, moveSpots, time * 2, 35f));

        yield return new WaitForSeconds(time * 3);
        GameObject temp = Instantiate(abOneTrigger);
        temp.transform.parent = body.main.transform;
        temp.transform.localPosition = Vector3.zero;
        temp.GetComponent<Trigger>().team = team;
        // Only the owner's trigger copy is marked mine with an attacker, matching SmashGround.
        if (phoView.isMine)
        {
            temp.GetComponent<Trigger>().mine = true;
            temp.GetComponent<Trigger>().attacker = body.main.gameObject;
        }

        yield return new WaitForSeconds(.11f);
        body.main.isKinematic = false;
        casting = false;
        Ragdoll();
    }

    /// <summary>
    /// dir is not used; the thrown baby flies along the owner's camera forward instead.
    /// </summary>
    IEnumerator AnimateThrow(Vector3 dir)
    {
        body.main.isKinematic = true;
        casting = true;
        babyThrow.Play();
        SquadGorilla tempGorilla = (SquadGorilla)mySquad[0];
        mySquad.RemoveAt(0);
        tempGorilla.LeavePouch(Vector3.zero);
        float time = .35f;
        //Throw the baby upwards

        Transform[] moveSpots = animationHolder.GetChild(SMASHRIGHT).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(MultiVelocityAnimateLoop(bodyParts.rHand, null, moveSpots, time, 60f));

        moveSpots = animationHolder.GetChild(SMASHLEFT).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(MultiVelocityAnimateLoop(bodyParts.lHand, null, moveSpots, time, 60f));

        yield return new WaitForSeconds(time);

        
        Vector3 startPos = tempGorilla.body.main.transform.position;
        Vector3 endPos = body.main.transform.position + (Vector3.up * 6);
        float completed = 0f;
        // inverseTime converts elapsed time into a 0..1 fraction: with time 0.35 it is about 2.86,
        // so a 0.02 s fixed step adds about 0.057 and the lift completes in roughly 18 steps.
        float inverseTime = 1 / time;

        // The position is written before the step is added, so the last write uses a fraction just
        // under 1 and the baby stops slightly short of endPos.
        while (completed < 1f)
        {
            tempGorilla.body.main.transform.position = Vector3.Lerp(startPos, endPos, completed);
            yield return new WaitForFixedUpdate();
            // After WaitForFixedUpdate, Time.deltaTime reports the fixed timestep, so the lift
            // speed does not depend on frame rate.
            completed = completed + (Time.deltaTime * inverseTime);
        }

        if (phoView.isMine)
        {
            // Only the owner sends the throw, so one RPC reaches all clients instead of one from
            // each client.
            tempGorilla.phoView.RPC("AbilityTwo", PhotonTargets.All, cam.transform.forward);
        }

        body.main.isKinematic = false;
        casting = false;
        ReloadSquadrilla();
    }

    /// <summary>
    /// Example: with a target 10 units straight ahead on flat ground, the normalized direction
    /// (0,0,1) plus (0,1,0) gives an impulse of 750 up and 750 forward, a 45° launch at any
    /// distance.
    /// </summary>
    void DeathJump(Vector3 jumpSpot)
    {
        // Combines the way to the aim spot with world up, so the gorilla is flung up and toward it.
        body.main.AddForce(((jumpSpot - body.main.transform.position).normalized + Vector3.up) * 750, ForceMode.Impulse);
        // Arms the smash so that landing sets off SmashGround through Update.
        StartCoroutine(BufferSmash());
    }

    /// <summary>
    /// Lasts about 2 s: a 0.2 s windup while the chest and elbows animate for 1.6 s, then seven
    /// alternating 0.2 s hand pounds starting with the right, then a 0.4 s pause. A baby held at
    /// the start leaves the pouch and hasBaby is cleared, but the baby stays in mySquad, so the
    /// closing ReloadSquadrilla sends it back again when player controlled.
    /// </summary>
    IEnumerator ChestPound()
    {
        if (hasBaby)
        {
            SquadGorilla tempGorilla = (SquadGorilla)mySquad[0];
            hasBaby = false;
            tempGorilla.LeavePouch(Vector3.zero);
        }
        body.main.isKinematic = true;
        casting = true;
        bool right = true;

        Transform[] moveSpots = animationHolder.GetChild(CHESTUP).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(MultiVelocityAnimate(bodyParts.chest, null, moveSpots, 1.6f, chestSpeed));

        moveSpots = animationHolder.GetChild(RIGHTELBOWUP).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(MultiVelocityAnimate(bodyParts.rForearm, null, moveSpots, 1.6f, 10f));

        moveSpots = animationHolder.GetChild(LEFTELBOWUP).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(MultiVelocityAnimate(bodyParts.lForearm, null, moveSpots, 1.6f, 10f));

        moveSpots = animationHolder.GetChild(CHESTUP).transform.GetComponentsInChildren<Transform>();

        chestPound.Play();
        chestScream.pitch = 1.2f;
        chestScream.Play();
        

        yield return new WaitForSeconds(.2f);

        for (int i = 0; i < 7; i ++)
        {
            if (right)
            {
                moveSpots = animationHolder.GetChild(CHESTUP).transform.GetComponentsInChildren<Transform>();
                StartCoroutine(MultiVelocityAnimate(bodyParts.rHand, bodyParts.rHand.transform.parent.parent.parent, moveSpots, .2f, 15f));
            }
            else
            {
                moveSpots = animationHolder.GetChild(CHESTUP).transform.GetComponentsInChildren<Transform>();
                StartCoroutine(MultiVelocityAnimate(bodyParts.lHand, bodyParts.lHand.transform.parent.parent.parent, moveSpots, .2f, 15f));
            }

            yield return new WaitForSeconds(.2f);
            right = !right;
        }

        yield return new WaitForSeconds(.4f);

        // animating is true when RandomAnimation started this pound, so an idle pound gives no
        // speed boost; a pound started by SprintMove does, unless a random animation is running.
        if (playerControlled && !animating)
        {
            StartCoroutine(body.SpeedBoost(10f, 2f));
        }

        if (playerControlled)
        {
            ReloadSquadrilla();
        }

        // Clearing animating here also ends the idle state that RandomAnimation set.
        animating = false;
        body.main.isKinematic = false;
        casting = false;

    }

    /// <summary>
    /// Turns the body 180° about its up axis through RotationAnimation, with a target list ending
    /// on the starting rotation. After 1 s it runs eight 0.25 s beats, pairing each hand with the
    /// opposite foot, and then clears animating.
    /// </summary>
    IEnumerator RollOnBack()
    {
        Quaternion targetRot = body.main.transform.rotation * Quaternion.Euler(0, 180f, 0);
        StartCoroutine(RotationAnimation(body.main.transform, new Quaternion[] { targetRot, targetRot, body.main.transform.rotation }, new float[] { 1f, 2f, 1f }));
        yield return new WaitForSeconds(1f);

        Transform[] moveSpots;
        bool right = true;

        for (int i = 0; i < 8; i++)
        {
            if (right)
            {
                moveSpots = animationHolder.GetChild(RIGHTPUNCH).transform.GetComponentsInChildren<Transform>();
                StartCoroutine(MultiVelocityAnimate(bodyParts.rHand, null, moveSpots, .25f, 15));
                moveSpots = animationHolder.GetChild(LEFTFOOTOUT).transform.GetComponentsInChildren<Transform>();
                StartCoroutine(MultiVelocityAnimate(bodyParts.lFoot, null, moveSpots, .25f, 15));
            }
            else
            {
                moveSpots = animationHolder.GetChild(RIGHTFOOTOUT).transform.GetComponentsInChildren<Transform>();
                StartCoroutine(MultiVelocityAnimate(bodyParts.rFoot, null, moveSpots, .25f, 15f));
                moveSpots = animationHolder.GetChild(LEFTPUNCH).transform.GetComponentsInChildren<Transform>();
                StartCoroutine(MultiVelocityAnimate(bodyParts.lHand, null, moveSpots, .25f, 15f));
            }

            yield return new WaitForSeconds(.25f);
            right = !right;
        }

        animating = false;
    }

    /// <summary>
    /// Lowers both hips over 3 s while the hands swap punch poses six times at 0.5 s intervals,
    /// also 3 s in total, and then clears animating.
    /// </summary>
    IEnumerator SitDown()
    {
        Transform[] moveSpots = animationHolder.GetChild(SITDOWNRIGHT).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(MultiVelocityAnimate(bodyParts.rHip, null, moveSpots, 3f, 35f));

        moveSpots = animationHolder.GetChild(SITDOWNLEFT).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(MultiVelocityAnimate(bodyParts.lHip, null, moveSpots, 3f, 35f));

        for (int i = 0; i < 6; i++)
        {
            moveSpots = animationHolder.GetChild(LEFTPUNCH).transform.GetComponentsInChildren<Transform>();
            StartCoroutine(MultiVelocityAnimate(bodyParts.rHand, null, moveSpots, .5f, 10f));

            moveSpots = animationHolder.GetChild(RIGHTPUNCH).transform.GetComponentsInChildren<Transform>();
            StartCoroutine(MultiVelocityAnimate(bodyParts.lHand, null, moveSpots, .5f, 10f));

            yield return new WaitForSeconds(.5f);
        }

        animating = false;
    }

    /// <summary>
    /// Random.Range with int bounds excludes the maximum, so rand is 0 or 1 and the two branches
    /// are equally likely. animating is set before either coroutine starts; ChestPound reads it to
    /// skip the speed boost, and both coroutines clear it at their end.
    /// </summary>
    [PunRPC]
    public override void RandomAnimation()
    {
        animating = true;
        int rand = UnityEngine.Random.Range(0, 2);

        if (rand == 0)
        {
            StartCoroutine(ChestPound());
        }
        else if (rand == 1)
        {
            StartCoroutine(SitDown());
        }
    }

    /// <summary>
    /// Does nothing for an empty squad. It is called after each smash, throw, player chest pound
    /// and change of control so that the new first member runs GoToBack.
    /// </summary>
    public void ReloadSquadrilla()
    {
        if (mySquad.Count > 0)
        {
            SquadGorilla tempGorilla = (SquadGorilla)mySquad[0];
            StartCoroutine(tempGorilla.GoToBack());
        }
    }

    /// <summary>
    /// Other code uses these two setters to mark whether the first squad member is held, which the
    /// smash and throw require.
    /// </summary>
    public void SetHasBaby()
    {
        hasBaby = true;
    }

    public void SetNoBaby()
    {
        hasBaby = false;
    }

    
}
