/*
 * Runs a baby kangaroo squad member that can sit in its parent kangaroo's pouch or be thrown out
 * as a damaging projectile. GoToPouch and LeavePouch switch its colliders, physics and parent and
 * set the kangaroo's baby flag. DeathJump launches it and, on the owner, arms its hit trigger.
 */
using UnityEngine;
using System.Collections;

public class Squadaroo : Squad
{
    CapsuleCollider hitTrigger;
    public AudioSource oi;
    public AudioSource m8;
    public AudioSource screech;
    public AudioSource splat;

    protected override void Awake()
    {
        base.Awake();
        // If several trigger capsules exist on the first child, the last one found is used.
        CapsuleCollider[] cols = transform.GetChild(0).GetComponents<CapsuleCollider>();
        for (int i = 0; i < cols.Length; i++)
        {
            if (cols[i].isTrigger)
            {
                hitTrigger = cols[i];
            }
        }
        // A random pitch of 1.1 to 1.3 gives each baby a higher voice than the kangaroo's.
        oi.pitch = Random.Range(1.1f, 1.3f);
        m8.pitch = Random.Range(1.1f, 1.3f);
    }

    [PunRPC]
    public override void AbilityOne(Vector3 spot)
    {

    }

    [PunRPC]
    public override void AbilityTwo(Vector3 spot)
    {
        DeathJump(spot, 1500f, true);
    }

    /// <summary>
    /// Destroying rbMove stops the baby's own movement for good before the impulse. With up, a
    /// quarter unit of lift is added before normalizing: dir (1,0,0) becomes about (0.97,0.24,0)
    /// times the force.
    /// </summary>
    public void DeathJump(Vector3 dir, float force, bool up)
    {
        Destroy(rbMove);
        body.main.isKinematic = false;
        body.main.velocity = Vector3.zero;
        if (up)
        {
            body.main.AddForce((dir + Vector3.up * .25f).normalized * force, ForceMode.Impulse);
        }
        else
        {
            body.main.AddForce(dir.normalized * force, ForceMode.Impulse);
        }
        screech.Play();
        if (phoView.isMine)
        {
            hitTrigger.enabled = true;
            Trigger trig = hitTrigger.gameObject.GetComponent<Trigger>();
            trig.attacker = hitTrigger.gameObject;
            trig.mine = true;
            trig.team = team;
        }
    }

    public override void JumpMove()
    {
        // The owner alone sends the sound RPC so it plays once on each client, while the jump
        // itself runs locally.
        if (phoView.isMine)
        {
            phoView.RPC("PlayJumpMoveSound", PhotonTargets.All);
        }
        body.Jump();
    }

    [PunRPC]
    public void PlayJumpMoveSound()
    {
        if (Random.value > .5f)
        {
            oi.Play();
        }
        else
        {
            m8.Play();
        }
    }

    public override void SprintMove()
    {

    }

    [PunRPC]
    public override void RandomAnimation()
    {

    }

    public IEnumerator GoToPouch()
    {
        Kangaroo myKang = (Kangaroo) alpha;
        yield return new WaitForSeconds(.25f);
        // After a 0.25 s delay, colliders are disabled and the body made kinematic so that, seated
        // in the pouch, it neither collides nor falls.
        Collider[] colliders = body.GetComponentsInChildren<Collider>();
        for (int i = 0; i < colliders.Length; i ++)
        {
            colliders[i].enabled = false;
        }
        body.main.isKinematic = true;
        body.disabled = true;
        rbMove.enabled = false;
        MakeMoreRigid();
        body.main.transform.parent = myKang.pouch;
        body.main.transform.localPosition = Vector3.zero;
        myKang.SetHasBaby();
    }

    //only works in kangs pov, but oh well
    public void LeavePouch(Vector3 dis)
    {
        Kangaroo kang = (Kangaroo) alpha;
        body.main.transform.parent = transform;
        // The body is placed relative to the parent kangaroo's body with the given offset, then
        // returned to physics with its colliders back on.
        body.main.transform.position = alphaBody.main.transform.position + dis;
        body.main.isKinematic = false;
        Collider[] colliders = body.GetComponentsInChildren<Collider>();
        for (int i = 0; i < colliders.Length; i ++)
        {
            colliders[i].enabled = true;
        }
        TempRagdoll();
        body.main.GetComponent<Trigger>().playHitSound = true;
        kang.SetNoBaby();
    }
}
