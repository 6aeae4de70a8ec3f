/*
 * Base for objects a Human picks up and uses. Its triggers register it with a nearby Human, and
 * Equip disables its colliders and parents it to a hand, foot or head holder chosen by TYPE and
 * isRight. ThrowItem clears the Human's slot, swings the arm, re-enables the solid colliders and
 * launches the item on every client through SyncAndThrow, marking it thrown so it cannot be picked
 * up in flight. Landing on the Ground layer clears thrown and the Trigger's hit data, and
 * EnableSyncAndPickUp restores position sync and the pickup triggers. BasicDrop instead releases
 * the item in place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class Item : MonoBehaviour
{
    [HideInInspector]
    public Human myHuman;
    /// <summary>
    /// Null when the object has no PositionSync. EnableSyncAndPickUp uses it unchecked, but it is
    /// only sent when the sender has one.
    /// </summary>
    protected PositionSync pSync;
    public GameObject trigger;
    /// <summary>
    /// Compared with HAND, FOOT, TWOHAND and LIMB; any other value skips the slot and parenting
    /// branches.
    /// </summary>
    public string TYPE = "HAND";
    public float cooldown = 1;

    /// <summary>
    /// Copied into the Trigger's team when the owner throws the item.
    /// </summary>
    public int team;
    [HideInInspector]
    public bool thrown;
    protected Rigidbody rb;
    [HideInInspector]
    public bool isRight;
    public AudioSource onUseSound;
    public AudioSource equipSound;
    [HideInInspector]
    public PhotonView phoView;

    public abstract void UseItemRight(Vector3 dir);
    public abstract void UseItemLeft(Vector3 dir);

    protected virtual void Start()
    {
        rb = GetComponent<Rigidbody>();
        if (GetComponent<PositionSync>())
        {
            pSync = GetComponent<PositionSync>();
        }

        phoView = GetComponent<PhotonView>();
    }

    protected virtual void Update()
    {

    }

    protected void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Character")
        {
            Human human = other.transform.root.GetComponent<Human>();
            if (human && !thrown)
            {
                human.SetInteractable(gameObject);
            }
        }
    }
    protected void OnCollisionEnter(Collision other)
    {
        // Only a thrown item landing on Ground resets; any other hit during flight changes
        // nothing.
        if (other.gameObject.layer == LayerMask.NameToLayer("Ground") && thrown)
        {
            thrown = false;
            // Without a Trigger, only thrown is cleared; myHuman and the layer keep their values.
            Trigger trig = GetComponent<Trigger>();
            if (trig)
            {
                trig.attacker = null;
                // Only the owner resets the hit state and asks all clients to restore sync and
                // triggers, so the RPC is sent once.
                if (myHuman.phoView.isMine)
                {
                    trig.mine = false;
                    trig.team = -1;
                    trig.ClearList();
                }
                if (pSync && myHuman.phoView.isMine)
                {
                    phoView.RPC("EnableSyncAndPickUp", PhotonTargets.All);
                }
                // Cleared only after the checks above, which still need the thrower's PhotonView.
                myHuman = null;

                gameObject.layer = LayerMask.NameToLayer("Default");
            }
        }
    }

    [PunRPC]
    public void EnableSyncAndPickUp()
    {
        // Turns back on only the trigger colliders, the pickup zones that Equip disabled and
        // ThrowItem left off.
        pSync.enabled = true;
        Collider[] theseColliders = GetComponentsInChildren<Collider>();
        for (int i = 0; i < theseColliders.Length; i++)
        {
            if (theseColliders[i].isTrigger)
            {
                theseColliders[i].enabled = true;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Character")
        {
            Human human = other.transform.root.GetComponent<Human>();
            if (human && !thrown)
            {
                human.RemoveInteractable(gameObject);
            }
        }
    }

    public virtual void Equip()
    {
        myHuman.RemoveInteractable(gameObject);
        // Ownership is requested only from the equipping player's own client, which moves this
        // item's PhotonView to that player.
        if (myHuman.phoView.isMine)
        {
            phoView.RequestOwnership();
        }

        if (TYPE == "HAND")
        {
            //Removes Trigger
            Collider[] theseColliders = GetComponentsInChildren<Collider>();
            for (int i = 0; i < theseColliders.Length; i++)
            {
                // Every collider in the children, solid and trigger, is disabled, so the held item
                // neither collides nor offers pickup.
                theseColliders[i].enabled = false;
            }

            if (isRight)
            {
                transform.parent = myHuman.rightHandHolder.transform;
                transform.localPosition = Vector3.zero;
                thrown = false;
                // Kinematic so the rigidbody follows the hand instead of falling.
                GetComponent<Rigidbody>().isKinematic = true;
                transform.localRotation = Quaternion.identity;
            }
            else
            {
                transform.parent = myHuman.leftHandHolder.transform;
                transform.localPosition = Vector3.zero;
                thrown = false;
                GetComponent<Rigidbody>().isKinematic = true;
                transform.localRotation = Quaternion.identity;
                // Mirrors the left holder by negating its x scale; ThrowItem and BasicDrop negate
                // it again. For example, 1 becomes -1 on equip and returns to 1 on removal, so
                // equips and removals must pair.
                myHuman.leftHandHolder.localScale = new Vector3(-1 * myHuman.leftHandHolder.localScale.x, myHuman.leftHandHolder.localScale.y, myHuman.leftHandHolder.localScale.z);
            }
            if(equipSound)
            {
                equipSound.Play();
            }
            // With both arms disconnected the item moves from the hand holder to the head.
            if(myHuman.body.dcedLimbs[myHuman.raLIMB] && myHuman.body.dcedLimbs[myHuman.laLIMB])
            {
                transform.parent = myHuman.headPos.transform;
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
            }
        }
        else if (TYPE == "FOOT")
        {
            EquipFoot();
        }
        else if (TYPE == "TWOHAND")
        {
            EquipTwoHanded();
        }
        if (pSync)
        {
            // Position sync stays off while the item is held and parented to its holder.
            pSync.enabled = false;
        }
    }

    public void EquipFoot()
    {
        // Only box colliders are disabled for foot items; other collider types stay on.
        BoxCollider[] theseColliders = GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < theseColliders.Length; i++)
        {
            theseColliders[i].enabled = false;
        }
        if (isRight)
        {
            transform.parent = myHuman.rightShoe;
            thrown = false;
            GetComponent<Rigidbody>().isKinematic = true;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            gameObject.layer = 8;
        }
        else
        {
            transform.parent = myHuman.leftShoe;
            thrown = false;
            GetComponent<Rigidbody>().isKinematic = true;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            gameObject.layer = 8;
        }
    }
    /// <summary>
    /// Two-handed placement is left to subclasses; the base only clears thrown.
    /// </summary>
    public virtual void EquipTwoHanded()
    {
        thrown = false;
    }

    public virtual void Drop(Vector3 dir)
    {
        StartCoroutine(ThrowItem(dir));
    }

    /// <summary>
    /// Needs a Trigger component on the item, which is read after the swing.
    /// </summary>
    public virtual IEnumerator ThrowItem(Vector3 dir)
    {
        //Destroy Item in Inventory
        if (TYPE == "TWOHAND")
        {
            myHuman.twoHandedItem = null;
        }
        else if (TYPE == "HAND" || TYPE == "LIMB")
        {

            // Both arms gone means the item sits on the head, so the head slot is cleared instead
            // of a hand slot.
            if (myHuman.body.dcedLimbs[myHuman.laLIMB] && myHuman.body.dcedLimbs[myHuman.raLIMB])
            {
                myHuman.headItem = null;
            }
            else if (isRight)
            {
                myHuman.heldItemRight = null;
            }
            else
            {
                myHuman.heldItemLeft = null;
                myHuman.leftHandHolder.localScale = new Vector3(-1 * myHuman.leftHandHolder.localScale.x, myHuman.leftHandHolder.localScale.y, myHuman.leftHandHolder.localScale.z);
            }
        }
        else if (TYPE == "FOOT")
        {
            if (isRight)
            {
                myHuman.rightFootItem = null;
            }
            else
            {
                myHuman.leftFootItem = null;
            }
            // Once both feet are empty the body returns to its default walk sound.
            if (myHuman.rightFootItem == null && myHuman.leftFootItem == null)
            {
                myHuman.body.ResetWalkSound();
            }
        }
        Rigidbody rArm;
        if (isRight)
        {
            rArm = myHuman.rightArm.GetComponent<Rigidbody>();
        }
        else
        {
            rArm = myHuman.leftArm.GetComponent<Rigidbody>();
        }
        float timer = 0;
        // Arm swing of about half a second of fixed steps, each turning the arm by timer × 55
        // degrees.
        while (timer < .5f)
        {
            yield return new WaitForFixedUpdate();
            rArm.transform.RotateAround(rArm.transform.position, rArm.transform.forward, timer * 55);
            timer += Time.deltaTime;
        }

        // Only solid colliders come back, so the item hits things in flight while its pickup
        // triggers stay off until EnableSyncAndPickUp.
        Collider[] colliders = GetComponentsInChildren<Collider>();
        for (int i = 0; i < colliders.Length; i++)
        {
            if (!colliders[i].isTrigger)
            {
                colliders[i].enabled = true;
            }
        }

        yield return new WaitForSeconds(.1f);//Time before item+trigger exist
        // Layer 0 is Unity's Default layer.
        gameObject.layer = 0;

        thrown = true;
        Trigger t = GetComponent<Trigger>();
        // The item itself is the attacker until landing clears it.
        t.attacker = gameObject;
        gameObject.transform.parent = null;

        if (myHuman.phoView.isMine)
        {
            t.mine = true;
            t.team = team;
            // The owner sends non-limb throws as one RPC; limbs call SyncAndThrow directly on each
            // client that runs this coroutine.
            if (!GetComponent<Limb>())
            {
                phoView.RPC("SyncAndThrow", PhotonTargets.All, myHuman.body.main.transform.position, myHuman.body.main.transform.up, myHuman.cam.transform.forward);
            }
        }
        if (GetComponent<Limb>())
        {
            SyncAndThrow(myHuman.body.main.transform.position, myHuman.body.main.transform.up, myHuman.cam.transform.forward);
        }

    }

    [PunRPC]
    public void SyncAndThrow(Vector3 pos, Vector3 dir, Vector3 camForward)
    {
        rb.isKinematic = false;
        // dir is the body's up vector, so the item starts 2 units back along it and 3 units
        // higher. A body at (0,1,0) with up (0,1,0) gives (0,2,0).
        gameObject.transform.position = pos - (dir * 2) + Vector3.up * 3;
        // Velocity is zeroed so the launch depends only on the impulse: camForward (0,0,1) gives
        // (0,7,35).
        gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
        gameObject.GetComponent<Rigidbody>().AddForce((camForward + Vector3.up * .2f) * 35, ForceMode.Impulse);
        gameObject.GetComponent<Rigidbody>().AddTorque(transform.up * 25, ForceMode.Impulse);
    }

    /// <summary>
    /// Releases the item where it is, with no swing and without marking it thrown, so its
    /// re-enabled triggers can offer it for pickup at once.
    /// </summary>
    public virtual void BasicDrop()
    {
        if (GetComponent<Rigidbody>())
        {
            Collider[] theseColliders = GetComponentsInChildren<Collider>();
            for (int i = 0; i < theseColliders.Length; i++)
            {
                theseColliders[i].enabled = true;
            }
            gameObject.layer = 9;
            GetComponent<Rigidbody>().isKinematic = false;
            gameObject.transform.parent = null;
        }

        //Destroy Item in Inventory
        if (TYPE == "TWOHAND")
        {
            myHuman.twoHandedItem = null;
        }
        else if (TYPE == "HAND" || TYPE == "LIMB")
        {
            // Unlike ThrowItem, this does not check the head slot or reset the walk sound.
            if (isRight)
            {
                myHuman.heldItemRight = null;
            }
            else
            {
                myHuman.heldItemLeft = null;
                myHuman.leftHandHolder.localScale = new Vector3(-1 * myHuman.leftHandHolder.localScale.x, myHuman.leftHandHolder.localScale.y, myHuman.leftHandHolder.localScale.z);
            }
        }
        else if (TYPE == "FOOT")
        {
            if (isRight)
            {
                myHuman.rightFootItem = null;
            }
            else
            {
                myHuman.leftFootItem = null;
            }
        }
        if (pSync)
        {
            pSync.enabled = true;
        }
    }


    /// <summary>
    /// Head use does nothing by default; BearTrap_Item overrides it to drop its trap.
    /// </summary>
    public virtual void UseHead(Vector3 dir)
    {
        return;
    }
}
