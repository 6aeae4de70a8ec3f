/*
 * Drives one gorilla squad member. It has two networked abilities: a scripted leap that ends by
 * spawning a hit trigger and blowing off its limbs, and a launched ragdoll jump that arms its own
 * hit trigger. It also plays idle routines, either picked at random or started by a delayed chest
 * pound, and it can ride on the lead gorilla's back. Most routines are coroutines that fire
 * several MultiVelocityAnimate calls at pose children of animationHolder and wait for times that
 * match those animations. GoToBack needs SetAlpha to have been called first, and LeavePouch
 * restores the hand parents that GoToBack saved.
 */
using System.Collections;

using UnityEngine;

public class SquadGorilla : Squad
{
    CapsuleCollider hitTrigger;
    bool chestPound = false;
    /// <summary>
    /// Counts up toward chestTime while chestPound is set. SetChestPound seeds it with a random
    /// start, so each member pounds after its own delay of up to one second.
    /// </summary>
    float chestCounter = 0f;
    float chestTime = 1f;
    float swingSpeed = 35f;
    float swingTime = .2f;
    float smashSpeed = 70;
    float smashTime = .1f;
    float smashTime2 = .1f;
    float swingCount = 0;
    float chestSpeed = 35f;
    float poundSpeed = 20f;
    float elbowSpeed = 12.5f;
    /// <summary>
    /// These are child indexes into animationHolder. Each child's Transform hierarchy is the list
    /// of move spots for one pose.
    /// </summary>
    int LEFTPUNCH = 1;
    int SMASHRIGHT = 2;
    int SMASHLEFT = 3;
    int SMASHMIDDLE = 4;
    int RIGHTPUNCH = 0;
    int RIGHTUP = 5;
    int LEFTUP = 6;
    int CHESTUP = 7;
    int RIGHTFOOTOUT = 8;
    int LEFTFOOTOUT = 9;
    int RIGHTELBOWUP = 10;
    int LEFTELBOWUP = 11;
    int SITDOWNRIGHT = 12;
    int SITDOWNLEFT = 13;
    int HEADBUTT = 14;
    public AudioSource huff;
    public AudioSource screech;
    public AudioSource splat;
    public AudioSource chestScream;
    Gorilla myMainG;
    Transform lfParent;
    Transform rfParent;
    /// <summary>
    /// The hands' original parents, saved by GoToBack so LeavePouch can reattach them.
    /// </summary>
    Transform lhParent;
    Transform rhParent;
    public Rigidbody[] toKin;
    Transform[] oldParents;

    protected override void Awake() {
        base.Awake();
        huff.pitch = UnityEngine.Random.Range(1f, 1.2f);
        // If more than one trigger capsule sits on the first child, the loop keeps the last one.
        // If there is none, hitTrigger stays null.
        CapsuleCollider[] temp = transform.GetChild(0).GetComponents<CapsuleCollider>();
        for (int j = 0; j < temp.Length; j++) {
            if (temp[j].isTrigger) {
                hitTrigger = temp[j];
            }
        }
        chestScream.pitch = UnityEngine.Random.Range(1.3f, 1.5f);
        screech.pitch = UnityEngine.Random.Range(.5f, .65f);
    }

    public override void SprintMove() {
    }

    public override void JumpMove() {
        body.Jump();
    }

    /// <summary>
    /// PunRPC lets Photon invoke this on every client, so each copy runs the same leap locally.
    /// </summary>
    [PunRPC]
    public override void AbilityOne(Vector3 spot) {
        StartCoroutine(DeathSmash(spot));
    }

    [PunRPC]
    public override void AbilityTwo(Vector3 spot) {
        DeathJump(spot);
    }

    void DeathJump(Vector3 dir) {
        Destroy(rbMove);
        body.main.isKinematic = false;
        TempRagdoll();
        body.main.velocity = Vector3.zero;
        // Adding 0.2 up before normalizing tilts the launch upward. For a dir of (1,0,0) the
        // impulse is about (1471, 294, 0).
        body.main.AddForce((dir + Vector3.up * .2f).normalized * 1500f, ForceMode.Impulse);
        screech.Play();
        TempRagdoll();
        // Only the owning client arms the hit trigger, so a hit is not reported once by every
        // client.
        if (phoView.isMine)
        {
            Trigger hitBox = hitTrigger.gameObject.GetComponent<Trigger>();
            if (hitBox)
            {
                hitBox.attacker = hitTrigger.gameObject;
                hitBox.mine = true;
                hitBox.team = team;
                hitTrigger.enabled = true;
            }
        }
        if (body.main.GetComponent<Trigger>())
        {
            body.main.GetComponent<Trigger>().playHitSound = true;
        }
    }

    public void SetChestPound() {
        // Random.value lies between 0 and 1 and chestTime is 1. A start of 0.7, for example, fires
        // the pound 0.3 seconds later.
        chestCounter = UnityEngine.Random.value;
        chestPound = true;
    }

    protected override void Update() {
        base.Update();
        if (chestPound) {
            chestCounter += Time.deltaTime;
            if (chestCounter >= chestTime) {
                StartCoroutine(ChestPound());
                // The flag is cleared at the moment the coroutine starts, so each SetChestPound
                // call yields exactly one pound.
                chestPound = false;
                chestCounter = 0f;
            }
        }
    }

    IEnumerator DeathSmash(Vector3 spot) {
        Destroy(rbMove);
        body.main.isKinematic = false;
        Vector3 startPos = body.main.transform.position;
        Vector3 endPos = spot;
        float height = startPos.y + 5f;
        float timer = 0f;
        float leapTime = .3f;
        // Timer grows by deltaTime divided by leapTime, so the arc ends after about 0.3 seconds of
        // accumulated deltaTime. The peak is 5 units above the start.
        float inverseLeap = 1f / leapTime;
        screech.Play();
        TempRagdoll();
        while (timer < 1f) {
            yield return new WaitForFixedUpdate();
            // Velocity is zeroed every physics step so gravity and leftover motion don't pull the
            // body away from the scripted position.
            body.main.velocity = Vector3.zero;
            Vector3 curPos = body.main.transform.position;
            curPos.x = Mathf.Lerp(startPos.x, endPos.x, timer);
            curPos.z = Mathf.Lerp(startPos.z, endPos.z, timer);
            // Height rises from the start up to height in the first half, then drops from height
            // down to the target height in the second, while x and z are interpolated throughout.
            // For example, at timer .75, compTime * 2 = .5, so y sits halfway between height and
            // the target's y.
            if (timer > .5f) {
                float compTime = timer - .5f;
                curPos.y = Mathf.Lerp(height, endPos.y, compTime * 2f);
            }
            else {
                curPos.y = Mathf.Lerp(startPos.y, height, timer * 2f);
            }
            body.main.transform.position = curPos;
            timer += Time.deltaTime * inverseLeap;
        }
        // The area trigger spawns 2 units above the landing point and takes the squad's team on
        // every client. Only the owner marks it as its own and sets the attacker.
        GameObject temp = Instantiate(abOneTrigger, body.main.transform.position + Vector3.up *2f, body.main.transform.rotation);
        temp.GetComponent<Trigger>().team = team;
        if (phoView.isMine) {
            temp.GetComponent<Trigger>().mine = true;
            temp.GetComponent<Trigger>().attacker = body.main.gameObject;
        }
        body.BlowOffAllLimbs();
        splat.Play();
        Ragdoll();
    }

    public override void SetAlpha(Animal a) {
        base.SetAlpha(a);
        // The cast throws if alpha is not a Gorilla. GoToBack reads this cached value.
        myMainG = (Gorilla)alpha;
    }

    IEnumerator ChestPound() {
        // The main body is held kinematic for the whole routine and released after the last
        // strike.
        body.main.isKinematic = true;

        float completed = 0f;
        float time = 2f;
        bool right = true;
        // GetComponentsInChildren also returns the pose child's own Transform, as the first
        // element.
        Transform[] moveSpots = animationHolder.GetChild(CHESTUP).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(MultiVelocityAnimate(bodyParts.chest.GetComponent<Rigidbody>(), null, moveSpots, 1.6f, chestSpeed));

        moveSpots = animationHolder.GetChild(RIGHTELBOWUP).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(MultiVelocityAnimate(bodyParts.rForearm, null, moveSpots, 1.6f, 10f));

        moveSpots = animationHolder.GetChild(LEFTELBOWUP).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(MultiVelocityAnimate(bodyParts.lForearm, null, moveSpots, 1.6f, 10f));

        moveSpots = animationHolder.GetChild(CHESTUP).transform.GetComponentsInChildren<Transform>();
        chestScream.Play();
        yield return new WaitForSeconds(.2f);
        // The 0.2 second lead-in plus seven 0.2 second strikes add up to 1.6 seconds, matching the
        // chest and elbow animations.
        for (int i = 0; i < 7; i++) {
            if (right) {
                moveSpots = animationHolder.GetChild(CHESTUP).transform.GetComponentsInChildren<Transform>();
                // The hand is animated relative to its great-grandparent transform rather than in
                // world space.
                StartCoroutine(MultiVelocityAnimate(bodyParts.rHand, bodyParts.rHand.transform.parent.parent.parent, moveSpots, .2f, 15f));
            }
            else {
                moveSpots = animationHolder.GetChild(CHESTUP).transform.GetComponentsInChildren<Transform>();
                StartCoroutine(MultiVelocityAnimate(bodyParts.lHand, bodyParts.lHand.transform.parent.parent.parent, moveSpots, .2f, 15f));
            }
            yield return new WaitForSeconds(.2f);
            right = !right;
        }
        body.main.isKinematic = false;
    }

    IEnumerator RollOnBack() {
        Quaternion targetRot = body.main.transform.rotation * Quaternion.Euler(0f, 180f, 0f);
        // The three target rotations are a half turn about y, the same half turn held, and the
        // starting rotation, with times of 1, 2 and 1.
        StartCoroutine(RotationAnimation(body.main.transform, new Quaternion[] { targetRot, targetRot, body.main.transform.rotation }, new float[] { 1f, 2f, 1f }));
        yield return new WaitForSeconds(1f);
        bool right = true;
        // Eight steps of 0.25 seconds give two seconds of flailing. Each step pairs one hand with
        // the opposite foot.
        for (int i = 0; i < 8; i++) {
            if (right) {
                Transform[] moveSpots = animationHolder.GetChild(RIGHTPUNCH).transform.GetComponentsInChildren<Transform>();
                StartCoroutine(MultiVelocityAnimate(bodyParts.rHand, null, moveSpots, .25f, 15f));
                moveSpots = animationHolder.GetChild(LEFTFOOTOUT).transform.GetComponentsInChildren<Transform>();
                StartCoroutine(MultiVelocityAnimate(bodyParts.lFoot, null, moveSpots, .25f, 15f));
            }
            else {
                Transform[] moveSpots = animationHolder.GetChild(RIGHTFOOTOUT).transform.GetComponentsInChildren<Transform>();
                StartCoroutine(MultiVelocityAnimate(bodyParts.rFoot, null, moveSpots, .25f, 15f));
                moveSpots = animationHolder.GetChild(LEFTPUNCH).transform.GetComponentsInChildren<Transform>();
                StartCoroutine(MultiVelocityAnimate(bodyParts.lHand, null, moveSpots, .25f, 15f));
            }
            yield return new WaitForSeconds(.25f);
            right = !right;
        }
}

IEnumerator SitDown()
    {
        body.main.isKinematic = true;

        Transform[] moveSpots = animationHolder.GetChild(SITDOWNRIGHT).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(MultiVelocityAnimate(bodyParts.rHip, null, moveSpots, 3f, swingSpeed));
        moveSpots = animationHolder.GetChild(SITDOWNLEFT).transform.GetComponentsInChildren<Transform>();
        StartCoroutine(MultiVelocityAnimate(bodyParts.lHip, null, moveSpots, 3f, swingSpeed));

        // Six half-second steps span the 3 seconds given to the hip poses. The right hand takes
        // the LEFTPUNCH spots and the left hand the RIGHTPUNCH spots.
        for (int i = 0; i < 6; i++)
        {
            moveSpots = animationHolder.GetChild(LEFTPUNCH).transform.GetComponentsInChildren<Transform>();
            StartCoroutine(MultiVelocityAnimate(bodyParts.rHand, null, moveSpots, .5f, 10f));
            moveSpots = animationHolder.GetChild(RIGHTPUNCH).transform.GetComponentsInChildren<Transform>();
            StartCoroutine(MultiVelocityAnimate(bodyParts.lHand, null, moveSpots, .5f, 10f));
            yield return new WaitForSeconds(.5f);
        }

        // Unity treats a destroyed object as null, so this guard skips the release if the body was
        // removed during the routine.
        if (body.main)
        {
            body.main.isKinematic = false;
        }
    }

    [PunRPC]
    public override void RandomAnimation() {
        // The integer Range excludes its upper bound, so each of the three routines has an equal
        // chance.
        int who = UnityEngine.Random.Range(0, 3);
        if (who == 0)
        {
            StartCoroutine(ChestPound());
        }
        else if (who == 1)
        {
            StartCoroutine(RollOnBack());
        }
        else if (who == 2)
        {
            StartCoroutine(SitDown());
        }
    }

    public IEnumerator GoToBack() {
        Gorilla myGorilla = (Gorilla)alpha;
        yield return new WaitForSeconds(.25f);
        // The squad member waits until the lead gorilla stops casting before attaching.
        while (myMainG.casting) {
            yield return null;
        }
        // Turning off every collider under the body keeps the rider from colliding with the
        // carrier.
        Collider[] colliders = body.GetComponentsInChildren<Collider>();
        for(int i = 0; i < colliders.Length; i++) {
            colliders[i].enabled = false;
        }
        body.main.isKinematic = true;
        body.disabled = true;
        Rigidbody[] rbs = body.main.GetComponentsInChildren<Rigidbody>();
        // Parenting to backSpot makes the rider follow the carrier. The hands are then pinned to
        // the carrier's hand anchors at zero offset.
        body.main.transform.parent = myGorilla.backSpot;
        body.main.transform.position = myMainG.backSpot.position;
        body.main.transform.rotation = myMainG.transform.GetChild(0).rotation;
        bodyParts.lHand.isKinematic = true;
        lhParent = bodyParts.lHand.transform.parent;
        bodyParts.lHand.transform.parent = myGorilla.bbLeftHand;
        bodyParts.lHand.transform.localPosition = Vector3.zero;
        bodyParts.rHand.isKinematic = true;
        rhParent = bodyParts.rHand.transform.parent;
        bodyParts.rHand.transform.parent = myGorilla.bbRightHand;
        bodyParts.rHand.transform.localPosition = Vector3.zero;
        MakeMoreRigid();
        myGorilla.SetHasBaby();
    }

    public void LeavePouch(Vector3 dis) {
        Gorilla myGorilla = (Gorilla)alpha;
        // The main body is returned under the squad's own transform and physics and colliders are
        // turned back on, but the disabled flag set in GoToBack is left as it is.
        body.main.transform.parent = transform;
        body.main.isKinematic = false;
        bodyParts.lHand.isKinematic = false;
        bodyParts.lHand.transform.parent = lhParent;
        bodyParts.rHand.isKinematic = false;
        bodyParts.rHand.transform.parent = rhParent;
        Collider[] colliders = body.GetComponentsInChildren<Collider>();
        for (int i = 0; i < colliders.Length; i++) {
            colliders[i].enabled = true;
        }
        myGorilla.SetNoBaby();
    }
}
