/*
 * Makes non-owned copies of a networked rigidbody follow the owner. The owner streams position,
 * rotation and velocity through Photon; other clients copy the velocity, ease toward an
 * extrapolated position and the received rotation each frame, and drive leg animation from speed.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class RigidbodyMovementSync : Photon.MonoBehaviour
{

    // Use this for initialization
    void Awake()
    {
        // Targets start at the current pose so a remote copy stays put until its first update
        // arrives.
        syncEndPosition = r.position;
        syncEndRot = r.rotation;
    }
    public Rigidbody r;
    private float lastSynchronizationTime = 0f;
    private float syncDelay = 0f;
    private float syncTime = 0f;
    private Vector3 syncStartPosition = Vector3.zero;
    private Vector3 syncEndPosition = Vector3.zero;
    private Quaternion syncStartRot = Quaternion.identity;
    private Quaternion syncEndRot = Quaternion.identity;
    private Vector3 syncVelocity = Vector3.zero;
    public SquadMovement squad;
    public LegMovement player;
    [HideInInspector]
    public bool isMoving;

    // Update is called once per frame
    void Update()
    {
        if (photonView.isMine)
        {

        }
        else { SyncedMovement(); }
    }



    /// <summary>
    /// Write and read order must match: position, rotation, velocity.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(r.position);
            stream.SendNext(r.transform.rotation);
            stream.SendNext(r.velocity);
        }
        if (stream.isReading)
        {
            Vector3 realPos = (Vector3)stream.ReceiveNext();
            Quaternion realRot = (Quaternion)stream.ReceiveNext();
            Vector3 serverVelocity = (Vector3)stream.ReceiveNext();

            syncVelocity = serverVelocity;

            syncTime = 0f;
            syncDelay = Time.time - lastSynchronizationTime;
            lastSynchronizationTime = Time.time;
            syncEndPosition = realPos;
            // Pushes the target one unit further along the direction from the local position, e.g.
            // local (0,0,0) and received (3,0,0) give (4,0,0); equal positions add nothing.
            syncEndPosition += (syncEndPosition - r.position).normalized;
            syncEndRot = realRot;
        }
    }
    void SyncedMovement()
    {
        r.velocity = syncVelocity;
        syncTime += Time.deltaTime;

        // Within 1 unit no correction is made; beyond it the gap closes by 5 times deltaTime per
        // frame, and isMoving reports that.
        if (Vector3.Distance(r.position, syncEndPosition) > 1f)
        {
             r.position = Vector3.Lerp(r.position, syncEndPosition, Time.deltaTime * 5);
            isMoving = true;
        }
        else
        {
            isMoving = false;
        }
        // Rotation is corrected only when off by more than 5 degrees.
        if (Quaternion.Angle(r.transform.rotation, syncEndRot) > 5f)
        {
            r.rotation = Quaternion.Slerp(r.transform.rotation, syncEndRot, Time.deltaTime * 5);
        }
        // Legs animate at 1 above a speed of 1, otherwise 0; squad is used before player.
        if (syncVelocity.magnitude > 1f)
        {
            if (squad)
            {
                squad.animateLegs(1f);
            }
            else if (player)
            {
                player.animateLegs(1f);
            }
        }
        else
        {
            if (squad)
            {
                squad.animateLegs(0f);
            }
            else if (player)
            {
                player.animateLegs(0f);
            }
        }

        
    }
}
