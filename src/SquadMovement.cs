/*
 * Makes a squad member's physics body follow its alpha, swing its legs, and lose limbs.
 * InitializeMovement caches the joint springs, distances, mask and PhotonView, and MoveSquad does
 * nothing until it has run. Each MoveSquad call teleports, chases, stops or backs away based on
 * the distance measured on the previous call, then measures again. Limb damage arrives through
 * buffered RPCs that lower limbHealths and detach a limb by spawning a loose copy. Losing the
 * head, or all but one limb, changes the squad or the body collider. Coroutines handle timed
 * disabling, slowing and position sync.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SquadMovement : MonoBehaviour
{

    public HingeJoint[] legs;
    /// <summary>
    /// Starts empty so animateLegs can see, by a length of 0, that the cache still has to be built.
    /// JointSpring is a struct, so edited copies must be written back to the joints.
    /// </summary>
    private JointSpring[] legSprings = new JointSpring[0];
    public Rigidbody[] feets;
    public HingeJoint[] calfs;
    private JointSpring[] calfSprings = new JointSpring[0];

    public Transform myPosition;

    [HideInInspector]
    public PhotonView phoView;

    private LegMovement alpha;
    private Rigidbody alphaRb;
    private Squad squad;
    public Rigidbody main;
    public Transform massCenter;
    /// <summary>
    /// Rate for the rotation lerp, scaled by deltaTime. It is randomized to between 1 and 2 per
    /// member so members turn differently.
    /// </summary>
    private float slerpTime;
    private float maxDistance;
    private float minDistance = 6f;
    private float midDistance;
    /// <summary>
    /// Holds the distance from the previous call, so MoveSquad's branches act on last frame's
    /// value.
    /// </summary>
    private float distance;

    private Vector3 moveSpot = Vector3.zero;


    private Quaternion targetRot;
    public bool disabled;
    private int layerMask;

    /// <summary>
    /// Each limb starts with 1 point. A hit of damage 1 takes it to 0, and RPCLoseLimbHealth then
    /// detaches it.
    /// </summary>
    public int[] limbHealths = { 1, 1, 1, 1, 1 };

    /// <summary>
    /// Marks detached limbs. GetMinInd and BlowOffAllLimbs skip any index set here.
    /// </summary>
    public bool[] dcedLimbs = new bool[5];
    //Limb directions
    public string[] directions = { "UP", "LEFT", "RIGHT", "LEFT", "RIGHT" };
    private float distanceToGround;
    //Limb meshes
    public SkinnedMeshRenderer[] limbMeshes;
    public SkinnedMeshRenderer[] bodyMeatMeshes;
    public GameObject[] limbCols;
    public GameObject[] limbs;
    public MeshRenderer eye;
    public MeshRenderer eye2;
    private bool initialized = false;


    public int limbCount = 5;
    private bool grounded;
    private float speed;
    /// <summary>
    /// Subtracted from speed on every MoveSquad call. TempSlow adds an amount and later removes the
    /// same amount.
    /// </summary>
    private float slowed;
    private float reSyncTimer;
    private float timeToSync;
    private Rigidbody temp;
    /// <summary>
    /// Once SetManualMoving sets this, MoveSquad stops acting. Nothing in this class clears it.
    /// </summary>
    private bool manualMovement;

    private int limbsLost;
    /// <summary>
    /// Never assigned in this class, so it keeps the int default of 0. Limb 0, whose direction is
    /// "UP", is treated as the head.
    /// </summary>
    private int HEADLIMB;
    public void InitializeMovement()
    {
        squad = GetComponent<Squad>();
        alpha = squad.alpha.gameObject.GetComponent<LegMovement>();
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
        //Centerize it
        main.centerOfMass = main.transform.InverseTransformPoint(massCenter.position);
        //Speed to slerp
        slerpTime = Random.Range(1f, 2f);
        //distance to start following
        maxDistance = Random.Range(15f, 20f);

        // Example: a maxDistance of 18 gives (18 + 6) * 0.5 = 12.
        midDistance = (maxDistance + minDistance)*.5f;
        distance = getDistanceFromAlpha();

        targetRot = main.transform.rotation;

        // Used by the follow ray in MoveSquad and ManualMove. CheckGrounded uses its own local
        // mask, which holds Ground only.
        layerMask = LayerMask.GetMask("Ground", "Default");

        // Length of the ground ray in CheckGrounded. A capsule radius of 0.5 gives a ray of 50
        // units.
        distanceToGround = main.GetComponent<CapsuleCollider>().radius * 100f;
        phoView = GetComponent<PhotonView>();

        initialized = true;
    }

    public void MoveSquad(float forward)
    {
        //For continuous movement
        if (initialized && !manualMovement && !disabled)
        {
            //By each squad member speed
            speed = alpha.speed-2-slowed;

            // Stored in the field because ManualMove reads grounded without refreshing it.
            grounded = CheckGrounded();

            //Incase squad moves slower than alpha
            if (distance > maxDistance * 2)
            {
                //Teleport to alpha if squad is distance x 2 of maxdistance
                main.transform.position = alpha.main.transform.position  + alpha.main.transform.up * 4;
            }

            // Check distance, if far away start following
            if (distance > maxDistance)
            {
                //Check distance to ground
                Ray ray = new Ray(main.transform.position, -main.transform.up);
                RaycastHit hit;

                //Close to the ground
                if (Physics.Raycast(ray, out hit, 4f, layerMask))
                {
                    //Look at alpha
                    Vector3 toLookAt = alpha.main.transform.position - main.transform.position;
                    main.transform.rotation = Quaternion.Lerp(main.transform.rotation, Quaternion.LookRotation(toLookAt) * Quaternion.Euler(-135f, 0f, 0f), slerpTime * Time.deltaTime);
                    //Move towards alpha
                    main.velocity = toLookAt.normalized * speed + Vector3.up*speed;


                    animateLegs(forward);
                }
                //Far away from the ground
                else
                {
                    Vector3 toLookAt = alpha.main.transform.position - main.transform.position;
                    // With no ground close below, the body tilts -90 degrees. While airborne it
                    // keeps its vertical velocity so gravity still acts, and when grounded it gets
                    // full velocity straight toward alpha.
                    main.transform.rotation = Quaternion.Lerp(main.transform.rotation, Quaternion.LookRotation(toLookAt) * Quaternion.Euler(-90f, 0f, 0f), slerpTime * Time.deltaTime);
                    if (!grounded)
                    {
                        toLookAt = toLookAt.normalized * speed;
                        toLookAt.y = main.velocity.y;
                        main.velocity = toLookAt;
                    }
                    else
                    {
                        main.velocity = toLookAt.normalized * speed;
                    }
                    animateLegs(forward);
                }
                    
            }
            //Slow down when close to alpha
            else
            {
                // Horizontal velocity is cleared and vertical velocity is kept, so a member inside
                // maxDistance still falls.
                main.velocity = new Vector3(0, main.velocity.y, 0);

            }



            // Below 6 units, the rotation eases toward alpha's rotation turned 180 degrees about
            // z. The position is moved directly, not through velocity, along the direction from
            // alpha to this body at speed units per second.
            if (distance < minDistance)
            {
                //Move to the center directly behind alpha
                main.transform.rotation = Quaternion.Lerp(main.transform.rotation, alpha.main.transform.rotation * Quaternion.Euler(0,0,180), slerpTime * Time.deltaTime);
                main.transform.position += Vector3.Normalize(main.transform.position - alpha.main.transform.position) * speed * Time.deltaTime;
                animateLegs(forward);
            }

            //Local distance to alpha
            distance = getDistanceFromAlpha();
        }
    }

    /// <summary>
    /// Casts from 1 unit above the body straight down for distanceToGround + 0.1 units, against the
    /// Ground layer only.
    /// </summary>
    public bool CheckGrounded()
    {
        int layerMask = LayerMask.GetMask("Ground");

        return Physics.Raycast(main.position + Vector3.up, -Vector3.up, distanceToGround + .1f, layerMask);
    }
    /// <summary>
    /// Casts 1 unit down against the single layer at index 9 (mask 1 &lt;&lt; 9 = 512).
    /// </summary>
    private bool isGrounded()
    {
        return Physics.Raycast(main.position, -Vector3.up, 1f, 1 << 9);
    }


    /// <summary>
    /// Vertical velocity is cleared first, so the 500 impulse gives the same lift whether the body
    /// was falling or rising.
    /// </summary>
    public void Jump()
    {
        main.velocity = new Vector3 (main.velocity.x,0,main.velocity.z);
        main.AddForce(Vector3.up * 500f,ForceMode.Impulse);
    }

    float getDistanceFromAlpha()
    {
         
        return Vector3.Distance(main.transform.position, alpha.main.transform.position);
    }
  

    /// <summary>
    /// True when the current distance is shorter than the stored one, meaning the body got closer
    /// since the last measurement.
    /// </summary>
    bool movingTowards()
    {
        return Vector3.Distance(main.transform.position,alpha.main.transform.position) < distance;
    }
     //Animate legs
    public void animateLegs(float forward)
    {

        if (phoView)
        {
            if (phoView.isMine)
            {
                //Human legs go actual direction
                for (int i = 0; i < legSprings.Length; i++)
                {
                    legSprings[i].targetPosition = -forward * (Mathf.PingPong(Time.time * 500, 180) - 90f);
                    // The spring has to be assigned back, because changing the struct copy alone
                    // does not reach the joint.
                    legs[i].spring = legSprings[i];
                }

                for (int i = 0; i < calfSprings.Length; i++)
                {
                    calfSprings[i].targetPosition = (forward) * (Mathf.PingPong(Time.time * 500, 180) - 90f);
                    calfs[i].spring = calfSprings[i];
                }
            }
            //Other paths go opposite direction
            else
            {
                if (legSprings.Length == 0)
                {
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
                }
                for (int i = 0; i < legSprings.Length; i++)
                {
                    legSprings[i].targetPosition = 1 * (Mathf.PingPong(Time.time * 500, 180) - 90f);
                    legs[i].spring = legSprings[i];
                }

                for (int i = 0; i < calfSprings.Length; i++)
                {
                    calfSprings[i].targetPosition = -1f * (Mathf.PingPong(Time.time * 500, 180) - 90f);
                    calfs[i].spring = calfSprings[i];
                }
            }
        }else
        {
            if (legSprings.Length == 0)
            {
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
            }
            for (int i = 0; i < legSprings.Length; i++)
            {
                legSprings[i].targetPosition = 1 * (Mathf.PingPong(Time.time * 500, 180) - 90f);
                legs[i].spring = legSprings[i];
            }

            for (int i = 0; i < calfSprings.Length; i++)
            {
                calfSprings[i].targetPosition = -1f * (Mathf.PingPong(Time.time * 500, 180) - 90f);
                calfs[i].spring = calfSprings[i];
            }
        }
    }

    /// <summary>
    /// Holds disabled for about time seconds, counting deltaTime once per frame. If two of these
    /// overlap, the first to finish clears the flag.
    /// </summary>
    public IEnumerator Disable(float time)
    {
        float timer = 0f;
        disabled = true;
        while (timer< time)
        {
            yield return new WaitForSeconds(0);
            timer += Time.deltaTime;
        }
        disabled = false;
    }

    [PunRPC]
    public void RPCSync(Vector3 pos)
    {   //Might not be best in sync
        // Starts a short lerp toward the position sent by the RPC, rather than jumping there at
        // once.
        StartCoroutine(SyncMe(pos));
    }
    /// <summary>
    /// Picks the foot nearest input, starting from feets[0], so feets must not be empty. That foot
    /// is frozen, unparented and placed at input, and then the squad ragdolls.
    /// </summary>
    public void LockFoot(Vector3 input)
    {
        //Directly affect main body while locking in foot to area
        //Find closest foot and lock it in place
        temp = feets[0];
        for (int i = 0; i < feets.Length; i++)
        {
            if (Vector3.Distance(input, feets[i].position) < Vector3.Distance(input, temp.position))
            {
                temp = feets[i];
            }
        }

        temp.constraints = RigidbodyConstraints.FreezeAll;
        temp.transform.parent = null;
        temp.transform.position = input;
        squad.Ragdoll();
    }
    /// <summary>
    /// Reparents the foot under its hinge's connected body and frees its constraints. A null foot
    /// is ignored.
    /// </summary>
    void UnlockFoot(Rigidbody foot)
    {
        if (foot != null)
        {
            foot.transform.parent = foot.GetComponent<HingeJoint>().connectedBody.transform;
            foot.constraints =  RigidbodyConstraints.None;
        }
        
    }

    /// <summary>
    /// The timer gains 4 * deltaTime per frame, so the lerp lasts about 0.25 s (about 15 frames at
    /// 60 fps). The last step can land just short of pos, at a timer slightly below 1.
    /// </summary>
    private IEnumerator SyncMe(Vector3 pos)
    {
        Vector3 startPos = main.transform.position;
        float timer = 0f;
        while(timer <= 1)
        {
            main.position = Vector3.Lerp(startPos, pos, timer);
            timer += Time.deltaTime * 4;
            yield return null;
        }
    }


    /// <summary>
    /// Uses the same two branches as the chase in MoveSquad, but with the caller's speed and
    /// forward 1. It skips the initialized, disabled and distance checks, and reads grounded as
    /// MoveSquad last left it.
    /// </summary>
    public void ManualMove(float speed)
    {
        

        //Check distance to ground
        Ray ray = new Ray(main.transform.position, -main.transform.up);
        RaycastHit hit;

        //Close to the ground
        if (Physics.Raycast(ray, out hit, 4f, layerMask))
        {
            Vector3 toLookAt = alpha.main.transform.position - main.transform.position;
            main.transform.rotation = Quaternion.Lerp(main.transform.rotation, Quaternion.LookRotation(toLookAt) * Quaternion.Euler(-135f, 0f, 0f), slerpTime * Time.deltaTime);
            //Move towards alpha
            main.velocity = toLookAt.normalized * speed + Vector3.up * speed;


            animateLegs(1);
        }
        //Far away from the ground
        else
        {
            Vector3 toLookAt = alpha.main.transform.position - main.transform.position;
            main.transform.rotation = Quaternion.Lerp(main.transform.rotation, Quaternion.LookRotation(toLookAt) * Quaternion.Euler(-90f, 0f, 0f), slerpTime * Time.deltaTime);
            if (!grounded)
            {
                toLookAt = toLookAt.normalized * speed;
                toLookAt.y = main.velocity.y;
                main.velocity = toLookAt;
            }
            else
            {
                main.velocity = toLookAt.normalized * speed;
            }
            animateLegs(1);
        }

    }
    public void SetManualMoving()
    {
        manualMovement = true;
    }
    //Rpc Calls
    [PunRPC]
    public void DisconnectLimb(int input, bool locked)
    {
        // Rejects an index that is out of range for any of the five per-limb arrays, so a bad RPC
        // value does nothing.
        if (input < 0 || input >= limbCols.Length || input >= limbMeshes.Length || input >= limbs.Length
            || input >= bodyMeatMeshes.Length || input >= dcedLimbs.Length)
        {
            return;
        }
        // The limb's enabled CapsuleCollider gates all of the detach work.
        if (limbCols[input].GetComponent<CapsuleCollider>().enabled)
        {
            limbMeshes[input].enabled = false;

            // The copy is parented to the body so it lands at its origin, rotated 90 degrees on x,
            // and is then unparented so it falls free.
            GameObject clone = Instantiate(limbs[input], main.transform.position, main.transform.rotation);

            CapsuleCollider[] tempCols = clone.GetComponentsInChildren<CapsuleCollider>();
            CapsuleCollider[] tempCols2 = limbCols[input].GetComponentsInChildren<CapsuleCollider>();
            // Colliders are paired by index, turning the body's i-th collider off and the copy's
            // i-th collider on. The loop runs over the copy's count, so the limb object needs at
            // least as many colliders.
            for (int i = 0; i < tempCols.Length; i++)
            {
                tempCols2[i].enabled = false;
                tempCols[i].enabled = true;
            }
            bodyMeatMeshes[input].enabled = true;

            //Clone part of body
            clone.transform.parent = main.transform;
            clone.transform.localPosition = Vector3.zero;
            clone.transform.localEulerAngles = new Vector3(90, 0, 0);
            clone.transform.parent = null;

            dcedLimbs[input] = true;
            // Losing the head hides both eyes, removes this member from the squad and ragdolls it.
            if (input == HEADLIMB)
            {
                eye.enabled = false;
                eye2.enabled = false;
                squad.RemoveFromSquad();
                squad.Ragdoll();
            }

            limbsLost++;
            // With 5 limbs, this fires on the 4th loss if the squad is not dead. The equality
            // check makes it fire at most once.
            if (limbsLost == limbCount-1&&!squad.dead)
            {
                NoLegs();
            }
        }
    }
    [PunRPC]
    public void BlowOffAllLimbs()
    {
        // Sends each limb not yet detached through BlowOffLimb. Unlike DisconnectLimb, this counts
        // nothing in limbsLost and does not touch the squad.
        for (int i = 0; i < limbs.Length; i++)
        {
            if (!dcedLimbs[i])
            {
                BlowOffLimb(i, false);
            }
        }
    }

    public void BlowOffLimb(int input,bool locked)
    {
        if (limbCols[input].GetComponent<CapsuleCollider>().enabled)
        {
            limbMeshes[input].enabled = false;

            GameObject clone = Instantiate(limbs[input], main.transform.position, main.transform.rotation);

            CapsuleCollider[] tempCols = clone.GetComponentsInChildren<CapsuleCollider>();
            CapsuleCollider[] tempCols2 = limbCols[input].GetComponentsInChildren<CapsuleCollider>();
            for (int i = 0; i < tempCols.Length; i++)
            {
                if (i < tempCols2.Length)
                {
                    tempCols2[i].enabled = false;
                }
                tempCols[i].enabled = true;
            }
            bodyMeatMeshes[input].enabled = true;

            //Clone part of body
            clone.transform.parent = main.transform;
            clone.transform.localPosition = Vector3.zero;
            clone.transform.localEulerAngles = new Vector3(90, 0, 0);
            clone.transform.parent = null;

            if (input == HEADLIMB)
            {
                eye.enabled = false;
                eye2.enabled = false;
            }
            // Gives the copy a 50 impulse chosen by its direction string. "UP" pushes along world
            // up, LEFT and RIGHT along this transform's right axis, and BACKWARD and FORWARD along
            // its up axis. Any other string gives no push.
            if (directions[input] == "UP")
            {
                clone.GetComponentInChildren<Rigidbody>().AddForce(Vector3.up * 50f, ForceMode.Impulse);
            }
            else if (directions[input] == "LEFT")
            {
               clone.GetComponentInChildren<Rigidbody>().AddForce(-transform.right * 50f, ForceMode.Impulse);
            }
            else if (directions[input] == "RIGHT")
            {
                clone.GetComponentInChildren<Rigidbody>().AddForce(transform.right * 50f, ForceMode.Impulse);
            }
            else if (directions[input] == "BACKWARD")
            {
                clone.GetComponentInChildren<Rigidbody>().AddForce(transform.up * 50f, ForceMode.Impulse);
            }
            else if (directions[input] == "FORWARD")
            {
                clone.GetComponentInChildren<Rigidbody>().AddForce(-transform.up * 50f, ForceMode.Impulse);
            }

            dcedLimbs[input] = true;
        }
    }
    
    public void LoseLimbSquad(Vector3 hitPoint ,int damage)
    {
        // Needs at least limbCount entries in limbCols. The nearest limb still attached takes the
        // damage.
        float[] distances = new float[limbCount];
        for (int i = 0; i < limbCount; i++)
        {
            distances[i] =Vector3.Distance(hitPoint, limbCols[i].gameObject.transform.position);
        }
        if (!squad.dead)
        {
            int limbID = GetMinInd(distances);
            // AllBuffered makes the RPC replay for clients that join later, so their limb state
            // matches.
            phoView.RPC("RPCLoseLimbHealth", PhotonTargets.AllBuffered, limbID, damage);
        }
    }
    [PunRPC]
    public void RPCLoseLimbHealth(int limbID, int damage)
    {
        if (limbID < 0 || limbID >= limbHealths.Length)
        {
            return;
        }
        limbHealths[limbID] -= damage;
        if (limbHealths[limbID] <=0)
        {
            DisconnectLimb(limbID, false);
        }
    }

    /// <summary>
    /// Example: a radius of 0.5 becomes 0.25, and a center z of 1 becomes 1.5.
    /// </summary>
    void NoLegs()
    {
        CapsuleCollider col = main.GetComponent<CapsuleCollider>();
        col.radius *= .5f;
        col.center = new Vector3(col.center.x, col.center.y, col.center.z * 1.5f);
    }
    #region helpers
    /// <summary>
    /// Moves to i when i is closer and still attached, or when the current pick is detached and i
    /// is attached. For distances [2,1,5,3,4] with limb 1 detached, the result is 0. If every limb
    /// is detached, the result is 0.
    /// </summary>
    int GetMinInd(float[] a)
    {
        int min = 0;
        for (int i = 1; i < a.Length; ++i)
        {
            if ((a[i] < a[min] && !dcedLimbs[i])||(dcedLimbs[min]&&!dcedLimbs[i]))
            {
                min = i;
            }
        }

        return min;
    }
    #endregion
   /// <summary>
   /// Applies only if speed was positive on the last MoveSquad call. It adds amount, waits time
   /// seconds and subtracts the same amount, so overlapping slows stack and then unwind. Example:
   /// speed 5 with amount 2 gives 3 on the next MoveSquad.
   /// </summary>
   public IEnumerator TempSlow(float amount, float time)
    {
        if (speed > 0)
        {
            slowed += amount;

            yield return new WaitForSeconds(time);
            slowed -= amount;
        }
        else
        {
            yield return null;
        }
       
    }
}
