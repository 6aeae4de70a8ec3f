/*
 * Drives a networked kangaroo fighter that carries baby squad members in its pouch and spends them
 * on its moves. On the owning client, Update reads input, picks at most one action per frame and
 * broadcasts it as a Photon RPC, so the attack, jump and ability methods run on every client. The
 * shared state is hasBaby: Squadaroo.GoToPouch sets it and LeavePouch or the eat sequence clears
 * it. Moves that use the pouch baby then call ReloadSquadaroo to send the next one in. Eating a
 * baby starts a ten second growth phase that raises jump height and swaps the basic attack
 * trigger.
 */
using UnityEngine;
using System.Collections;

public class Kangaroo : Animal
{
    public Transform pouch;
    public GameObject strongManTrigger;
    GameObject origTrigger;

    int swingCount;
    /// <summary>
    /// Child indices into animationHolder; each child's transforms are the waypoints for one limb
    /// animation.
    /// </summary>
    int LEFTPUNCH = 1;
    int RIGHTPUNCH = 0;
    int KICKAROORIGHT = 2;
    int KICKAROOLEFT = 3;
    int LEFTGRABPOUCH = 4;
    int LEFTHANDEAT = 5;
    int HEADBUTT = 6;

    public AudioSource oi;
    public AudioSource m8;
    public AudioSource bigOi;
    public AudioSource kickHit;
    public AudioSource kickMiss;

    private bool jumped;
    private bool canDouble;
    private bool hasBaby;
    /// <summary>
    /// Upward impulse for the double jump; DoubleDamage and UnDoubleDamage scale it by 1.5 (750 to
    /// 1125 and back).
    /// </summary>
    float doubleJumpHeight = 750f;

    protected override void Update()
    {
        // Only the owner with an active body reads input; the actions reach the other clients
        // through the RPCs.
        if (phoView.isMine && body.enabled)
        {
            grounded = body.CheckGrounded();
            if (playerControlled && !casting)
            {
                aimDir = cam.transform.forward;

                if (mySquad.Count > 0)
                {
                    MoveSquad(myInput.forwardButton);
                }
                // The else-if chain gives each input a priority, so only one action fires per
                // frame: a held jump on the ground comes before a double jump, which comes before
                // the pouch eat, the two abilities and the basic attack.
                if (myInput.jumpButtonHeld && !cooldown[2] && grounded)
                {
                    phoView.RPC("JumpMove", PhotonTargets.All);
                    StartCoroutine(SetCooldown(2));
                }
                else if (myInput.jumpButton && !grounded && !cooldown[2])
                {
                    phoView.RPC("DoubleJumpMove", PhotonTargets.All);
                    StartCoroutine(SetCooldown(2));
                }
                else if (myInput.shiftButton && !cooldown[1] && hasBaby)
                {
                    phoView.RPC("SprintMove", PhotonTargets.All);
                    StartCoroutine(SetCooldown(1));
                }
                else if (myInput.eButton && !cooldown[3])
                {
                    if (quickCast)
                    {
                        mouseLook.InstantRotate();
                        displayAimerRanged(0);
                        phoView.RPC("AbilityOne", PhotonTargets.All, aimSpot, aimDir);
                        StartCoroutine(SetCooldown(3));
                    }
                    else
                    {
                        // Without quick cast the aimer is shown while E is held, and the ability
                        // fires only once the left mouse button is pressed too.
                        displayAimerRanged(0);
                        if (myInput.mouseLeft)
                        {
                            phoView.RPC("AbilityOne", PhotonTargets.All, aimSpot, aimDir);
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
                        phoView.RPC("AbilityTwo", PhotonTargets.All, aimSpot, aimDir);
                        StartCoroutine(SetCooldown(4));
                    }
                    else
                    {
                        displayAimerRanged(1);
                        if (myInput.mouseLeft)
                        {
                            phoView.RPC("AbilityTwo", PhotonTargets.All, aimSpot, aimDir);
                            StartCoroutine(SetCooldown(4));
                        }
                    }
                }
                else if (myInput.mouseLeft && !cooldown[0])
                {
                    mouseLook.InstantRotate();
                    // The head butt is used only when both arm limbs are detached; if either arm
                    // remains, BasicAttack picks a punch.
                    if (!body.dcedLimbs[raLIMB] || !body.dcedLimbs[laLIMB])
                    {
                        phoView.RPC("BasicAttack", PhotonTargets.All);
                    }
                    else
                    {
                        phoView.RPC("HeadAttack", PhotonTargets.All);
                    }
                    StartCoroutine(SetCooldown(0));
                }
            }
        }
        else if (phoView.isMine && !body.enabled && playerControlled && !checkingQuit)
        {
            StartCoroutine(WaitToSeeIfPlayerQuit());
        }
    }

    [PunRPC]
    protected override void BasicAttack()
    {
        basic.Play();
        float lerpSpeed = .5f;
        // Punches alternate by swingCount: on 0 the right arm swings if attached, and otherwise
        // the left one does. A lost right arm therefore makes every swing a left punch, while the
        // counter keeps toggling.
        if (swingCount == 0 && !body.dcedLimbs[raLIMB])
        {
            Transform[] moveSpots = animationHolder.GetChild(RIGHTPUNCH).transform.GetComponentsInChildren<Transform>();
            StartCoroutine(SingleSpeedAnimate(bodyParts.rHand, bodyParts.rHand.transform.parent.parent, moveSpots, 15f, basicTrigger, moveSpots.Length - 1, false, lerpSpeed));
        }
        else if (!body.dcedLimbs[laLIMB])
        {
            Transform[] moveSpots = animationHolder.GetChild(LEFTPUNCH).transform.GetComponentsInChildren<Transform>();
            StartCoroutine(SingleSpeedAnimate(bodyParts.lHand, bodyParts.lHand.transform.parent.parent, moveSpots, 15f, basicTrigger, moveSpots.Length - 1, false, lerpSpeed));
        }
  
        swingCount = swingCount == 0 ? 1 : 0; 
    }

    [PunRPC]
    protected override void HeadAttack()
    {
        Transform[] moveSpots = animationHolder.GetChild(HEADBUTT).transform.GetComponentsInChildren<Transform>();

        StartCoroutine(SingleSpeedAnimate(bodyParts.neck.transform.GetChild(0).GetComponent<Rigidbody>(), bodyParts.neck.transform, moveSpots, 25f, basicTrigger, moveSpots.Length - 1, false, .2f));
    }

    [PunRPC]
    protected override void SprintMove()
    {
        StartCoroutine(EatBaby());
    }

    /// <summary>
    /// Grabs the pouch baby with the left hand at 0.25 s, lifts it to the mouth until 1 s, then
    /// blows off its limb 0, drops it from the squad, reloads the next baby and starts Buffaroo.
    /// casting stays true for the whole second, so Update takes no new input.
    /// </summary>
    IEnumerator EatBaby()
    {
        casting = true;
        Squadaroo baby = (Squadaroo) mySquad[0];

        float maxEatTime = .5f;
        Transform[] moveSpots = animationHolder.GetChild(LEFTGRABPOUCH).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(SingleSpeedAnimate(bodyParts.lHand, bodyParts.lHand.transform.parent.parent, moveSpots, 10f, null, moveSpots.Length - 1, false, maxEatTime));

        yield return new WaitForSeconds(.25f);
        //set baby in mouth
        Transform t = baby.GetComponent<SquadMovement>().main.transform;
        // Parenting the baby to the hand makes it follow the grab and eat animations.
        t.parent = bodyParts.lHand.transform;
        t.localPosition = Vector3.zero;

        yield return new WaitForSeconds(.25f);

        maxEatTime = .5f;
        moveSpots = animationHolder.GetChild(LEFTHANDEAT).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(SingleSpeedAnimate(bodyParts.lHand, bodyParts.lHand.transform.parent.parent, moveSpots, 10f, null, moveSpots.Length - 1, false, maxEatTime));

        yield return new WaitForSeconds(.5f);

        //stong mans attcak
        SquadMovement s = baby.GetComponent<SquadMovement>();
        s.limbCols[0].GetComponent<CapsuleCollider>().enabled = true;
        s.BlowOffLimb(0, false);
        s.main.isKinematic = false;
        bigOi.Play();
        // The baby's main body is returned under its own root so it no longer follows the hand.
        t.transform.parent = baby.transform;

        SetNoBaby();
        mySquad.RemoveAt(0);
        ReloadSquadaroo();

        StartCoroutine(Buffaroo());

        casting = false;
    }

    /// <summary>
    /// Doubles the scale of the first child transform named "Mid" over about a second, keeps it for
    /// 10 s, then shrinks it back the same way. Example: a scale of (1,1,1) grows to (2,2,2). The
    /// joint bodies are set kinematic and their connected bodies reset while scaling, and both are
    /// restored afterward, so the joints do not fight the changing size.
    /// </summary>
    IEnumerator Buffaroo()
    {
        Transform[] all = GetComponentsInChildren<Transform>();
        Transform mid = null;

        for (int i = 0; i < all.Length; i ++)
        {
            if (all[i].name == "Mid")
            {
                mid = all[i];
                break;
            }
        }
        joints = mid.GetComponentsInChildren<Joint>();
        Rigidbody[] rbs = mid.GetComponentsInChildren<Rigidbody>();
        SetJointsKinematic(rbs, true);
        ResetJointsConnectedBody();

       
        Vector3 midStartScale = mid.localScale;
        Vector3 midEndScale = midStartScale * 2f;
        float timer = 0f;
        // timer adds up the frame times, so the lerp lasts about one second; it may overshoot 1,
        // which is why the end scale is set exactly afterward.
        while (timer < 1f)
        {
            timer += Time.deltaTime;
            mid.localScale = Vector3.Lerp(midStartScale, midEndScale, timer);
            yield return null;
        }

        mid.localScale = midEndScale;
        SetJointsConnectedBody();
        SetJointsKinematic(rbs, false);

        DoubleDamage();

        yield return new WaitForSeconds(10f);

        SetJointsKinematic(rbs, true);
        ResetJointsConnectedBody();

        timer = 0f;
        while (timer < 1f)
        {
            timer += Time.deltaTime;
            mid.localScale = Vector3.Lerp(midEndScale, midStartScale, timer);
            yield return null;
        }

        mid.localScale = midStartScale;
        SetJointsConnectedBody();
        SetJointsKinematic(rbs, false);

        UnDoubleDamage();
    }
    
    /// <summary>
    /// Saves the current basic trigger in origTrigger before swapping in strongManTrigger;
    /// UnDoubleDamage restores it from there, so the two calls must come in pairs and in this
    /// order.
    /// </summary>
    void DoubleDamage()
    {
        doubleJumpHeight *= 1.5f;
        oi.pitch = .85f;
        m8.pitch = .85f;
        origTrigger = basicTrigger;
        basicTrigger = strongManTrigger;
        this.GetComponent<KangarooLegMovement>().canWalk = true;
    }

    void UnDoubleDamage()
    {
        oi.pitch = 1f;
        m8.pitch = 1f;
        doubleJumpHeight /= 1.5f;
        basicTrigger = origTrigger;
        this.GetComponent<KangarooLegMovement>().canWalk = false;
    }

    [PunRPC]
    protected override void JumpMove()
    {
        jump.Play();
        // The squad's own jump is handled by the base method only when there is a squad.
        if (mySquad.Count > 0)
        {
            base.JumpMove();
        }

        if (Random.value > .5f)
        {
            oi.Play();
        }
        else
        {
            m8.Play();
        }

        // Only the owner applies the jump physics, and the upward velocity is cleared first so
        // every jump starts from rest; the voice line plays on every client.
        if (grounded && phoView.isMine)
        {
            body.main.velocity = Vector3.zero;
            body.Jump();
        }
    }

    [PunRPC]
    public void DoubleJumpMove()
    {
        // The second jump is available only with a baby in the pouch, and it uses that baby up by
        // kicking it downward.
        if (hasBaby)
        {
            canDouble = false;
            // Clearing the vertical speed of the main body and all child bodies makes the impulse
            // give the same height whether the kangaroo is rising or falling.
            body.main.velocity = new Vector3(body.main.velocity.x, 0, body.main.velocity.z);
            Rigidbody[] rbs = transform.GetComponentsInChildren<Rigidbody>();
            for (int i = 0; i < rbs.Length; i ++)
            {
                rbs[i].velocity = Vector3.zero;
            }
            body.main.AddForce(Vector3.up * doubleJumpHeight, ForceMode.Impulse);
            if (Random.value > .5f)
            {
                oi.Play();
            }
            else
            {
                m8.Play();
            }
            kickHit.Play();
            KickBabyDown(Vector3.down);
        }
    }

    /// <summary>
    /// Puts the first baby 2 units below the kangaroo and launches it straight down with force 1000
    /// and no upward tilt, then loads the next baby.
    /// </summary>
    void KickBabyDown(Vector3 dir)
    {
        Squadaroo baby = (Squadaroo) mySquad[0];
        mySquad.RemoveAt(0);
        baby.LeavePouch(Vector3.down * 2f);
        baby.DeathJump(Vector3.down, 1000f, false);
        ReloadSquadaroo();
    }

    [PunRPC]
    protected override void AbilityOne(Vector3 aim, Vector3 dir)
    {
        StartCoroutine(MegaKick());
    }

    [PunRPC]
    protected override void AbilityTwo(Vector3 aimSpot, Vector3 dir)
    {
        // With a baby in the pouch, the second ability launches it forward; without one it becomes
        // a backflip kick.
        if (mySquad.Count > 0 && hasBaby)
        {
            //baby kick up
            StartCoroutine(KickarooBabyroo(dir));
        }
        else
        {
            //backflip
            StartCoroutine(BackFlipAttack());
        }
    }

    /// <summary>
    /// Pushes the kangaroo up, swings both feet for 0.35 s and then drops the baby 4 units out
    /// along the body's down axis. Only the owner sends the baby its AbilityTwo RPC with the
    /// camera's forward direction, so the launch is requested once and not once per client.
    /// </summary>
    IEnumerator KickarooBabyroo(Vector3 dir)
    {
        casting = true;
        //legs shoot up
        //shoot yo ass up
        body.main.AddForce(Vector3.up * 250f, ForceMode.Impulse);
        float maxKickTime = .35f;
        Transform[] moveSpots = animationHolder.GetChild(KICKAROORIGHT).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(SingleSpeedAnimate(bodyParts.rFoot, bodyParts.rFoot.transform.parent.parent, moveSpots, 50f, null, moveSpots.Length - 1, false, maxKickTime));
        moveSpots = animationHolder.GetChild(KICKAROOLEFT).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(SingleSpeedAnimate(bodyParts.lFoot, bodyParts.lFoot.transform.parent.parent, moveSpots, 50f, null, moveSpots.Length - 1, false, maxKickTime));

        //baby jumps out
        yield return new WaitForSeconds(maxKickTime);
        Squadaroo baby = (Squadaroo) mySquad[0];
        mySquad.RemoveAt(0);
        baby.LeavePouch(-body.main.transform.up * 4f);
        kickHit.Play();
        
        if (phoView.isMine)
        {
            baby.phoView.RPC("AbilityTwo", PhotonTargets.All, cam.transform.forward);
        }

        ReloadSquadaroo();
        casting = false;
    }

    /// <summary>
    /// After a 250 upward impulse, the damage trigger appears 0.15 s into the 0.35 s kick, 3 units
    /// below the body and parented to it so it moves with the kangaroo. team is set on every
    /// client; mine and attacker only on the owner's copy.
    /// </summary>
    IEnumerator MegaKick()
    {
        //legs shoot up
        casting = true;
        body.main.AddForce(Vector3.up * 250f, ForceMode.Impulse);
        float maxKickTime = .35f;
        Transform[] moveSpots = animationHolder.GetChild(KICKAROORIGHT).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(SingleSpeedAnimate(bodyParts.rFoot, bodyParts.rFoot.transform.parent.parent, moveSpots, 50f, null, moveSpots.Length - 1, false, maxKickTime));
        moveSpots = animationHolder.GetChild(KICKAROOLEFT).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(SingleSpeedAnimate(bodyParts.lFoot, bodyParts.lFoot.transform.parent.parent, moveSpots, 50f, null, moveSpots.Length - 1, false, maxKickTime));

        yield return new WaitForSeconds(maxKickTime - .2f);
        
        kickMiss.Play();
        GameObject temp = (GameObject) Instantiate(abOneTrigger);
        temp.transform.parent = body.main.transform;
        temp.transform.position = body.main.transform.position - body.main.transform.up * 3f;
        temp.GetComponent<Trigger>().team = team;
        if (phoView.isMine)
        {
            temp.GetComponent<Trigger>().mine = true;
            temp.GetComponent<Trigger>().attacker = body.main.gameObject;
        }
        casting = false;
    }

    [PunRPC]
    public override void RandomAnimation()
    {

    }

    /// <summary>
    /// Sends the first squad member toward the pouch; hasBaby turns true only when GoToPouch
    /// finishes, 0.25 s later.
    /// </summary>
    public void ReloadSquadaroo()   
    {
        if (mySquad.Count > 0)
        {
            Squadaroo baby = (Squadaroo) mySquad[0];
            StartCoroutine(baby.GoToPouch());
        }
    }

    [PunRPC]
    public override void RPCControlAnimal(PhotonPlayer p)
    {
        base.RPCControlAnimal(p);
        // Taking control of the animal also seats a baby in the pouch.
        ReloadSquadaroo();
    }

    public void SetHasBaby()
    {
        hasBaby = true;
    }

    public void SetNoBaby()
    {
        hasBaby = false;
    }

    /// <summary>
    /// Spins the main body around its own right axis at 720 degrees per second for 0.5 s, about one
    /// full backflip, stepping on the physics update. The damage trigger is attached to the first
    /// child of limbCols[5] so it follows that limb through the spin. For the owner, mouse look is
    /// turned off and the camera pinned each step, then mouse look is turned back on.
    /// </summary>
    IEnumerator BackFlipAttack()
    {
        casting = true;
        if (phoView.isMine)
        {
            mouseLook.enabled = false;
        }
        kickMiss.Play();
        GameObject dmg = (GameObject) Instantiate(abTwoTrigger, body.main.transform.position, body.main.transform.rotation);
        Trigger t = dmg.GetComponent<Trigger>();
        if (phoView.isMine)
        {
            t.attacker = body.main.gameObject;
            t.team = team;
            t.mine = true;
        }
        dmg.transform.parent = body.limbCols[5].transform.GetChild(0);
        dmg.transform.localPosition = Vector3.zero;
        float timer = 0f;
        while (timer < .5f)
        {
            timer += Time.deltaTime;
            if (phoView.isMine)
            {
                cam.transform.localPosition = Vector3.zero;
                mouseLook.rotationPoint.position = mouseLook.character.transform.position + mouseLook.offset;
            }
            body.main.transform.RotateAround(body.main.transform.position, body.main.transform.right, -360f * Time.deltaTime * 2f);
            yield return new WaitForFixedUpdate();
        }

        if (phoView.isMine)
        {
            mouseLook.enabled = true;
        }
        casting = false;
    }
}
