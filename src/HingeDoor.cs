/*
 * A door driven by its hinge joint's spring. Using it toggles the spring target between the open
 * and closed positions and plays the matching sound, while OpenAndLock forces it open and blocks
 * further toggling.
 */
using UnityEngine;

public class HingeDoor : Item
{
    public float openTargetPos;
    public float closedTargetPos;
    public bool open;
    bool locked;
    public HingeJoint doorHinge;
    public AudioClip openSound;
    public AudioClip closeSound;
    AudioSource aud;
    public GameObject activateObj;

    void Start()
    {
        if (!doorHinge)
        {
            doorHinge = GetComponent<HingeJoint>();
        }

        aud = GetComponent<AudioSource>();

        rb = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Overrides pickup, so using the door never equips it; a locked door ignores the call.
    /// </summary>
    public override void Equip()
    {
        if (!locked)
        {
            if (rb)
            {
                // Making the rigidbody non-kinematic lets the hinge spring actually swing the
                // door.
                rb.isKinematic = false;
            }

            open = !open;
            // JointSpring is a struct, so the edited copy must be assigned back to the hinge below
            // for the new target to take effect.
            var spring = doorHinge.spring;
            if (open)
            {
                if(aud)
                {
                    aud.clip = openSound;
                }
                spring.targetPosition = openTargetPos;
            }
            else
            {
                if(aud)
                {
                    aud.clip = closeSound;
                }
                spring.targetPosition = closedTargetPos;
            }
            if(aud)
            {
                aud.Play();
            }
            doorHinge.spring = spring;
        }
    }

    public void OpenAndLock()
    {
        // Only a closed door is opened and locked; an already open door is left as it is and its
        // locked flag is unchanged.
        if (!open)
        {
            if (rb)
            {
                rb.isKinematic = false;
            }
            // Plays the open sound, as opening through Equip does.
            if (GetComponent<AudioSource>())
            {
                GetComponent<AudioSource>().clip = openSound;
                GetComponent<AudioSource>().Play();
            }
            if (activateObj)
            {
                activateObj.SetActive(true);
            }
            open = true;
            var spring = doorHinge.spring;
            spring.targetPosition = openTargetPos;
            doorHinge.spring = spring;
            locked = true;
        }
    }

    public override void UseItemLeft(Vector3 dir)
    {
        return;
    }

    public override void UseItemRight(Vector3 dir)
    {
        return;
    }

}
