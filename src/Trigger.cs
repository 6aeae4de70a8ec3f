/*
 * Acts as a hit volume. While it has a lifetime, it grows from its start scale to scaleAmount
 * times that scale, holds a world rotation of identity and destroys itself after lifeTime seconds.
 * On trigger or collision contact, the copy flagged mine applies hits: an enemy Character, read
 * from the contact's root, loses a limb through Triggered unless its Photon view ID is in
 * peopleHit. A Breakable gets a Hit RPC sent to all clients, and other objects reach the empty
 * Triggered(Collider) hook when hasHitNonChar is set. Copies that are not mine only play hitSound
 * for the same cases. Subclasses can override Start, Update and both Triggered methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class Trigger : MonoBehaviour
{
    /// <summary>
    /// Passed to LoseLimb; 0 still records the character in peopleHit but deals no damage.
    /// </summary>
    public int damage = 1;
    public float scaleAmount = 1;
    public bool hasLifeTime = true;
    public float lifeTime = 1;
    public bool isItem;
    public bool playHitSound = true;
    public bool canHitMultiple;
    [HideInInspector]
    public GameObject attacker;
    public bool hasHitNonChar;
    public bool canHitLimbs;
    /// <summary>
    /// Compared with Character.team, so same-team characters are never hit or sounded.
    /// </summary>
    public int team;

    /// <summary>
    /// View IDs of characters already hit; Start sets it to null and both contact handlers create
    /// it on the first contact.
    /// </summary>
    protected List<int> peopleHit; 
    [HideInInspector]
    public bool mine;

    Vector3 startScale;
    Vector3 endScale;
    float timer;
    /// <summary>
    /// Fraction of the lifetime used as the scale interpolation factor.
    /// </summary>
    float completed;
    float inverseLifeTime;

    public AudioSource hitSound;

    protected virtual void Start()
    {
        peopleHit = null;
        startScale = transform.localScale;
        endScale = startScale * scaleAmount;
        // For example, lifeTime 0.5 gives 2, so completed goes from 0 to 1 in half a second.
        inverseLifeTime = 1 / lifeTime;
        if (GameManager.instance && !GameManager.instance.debugMode && GetComponent<MeshRenderer>() && !isItem)
        {
            GetComponent<MeshRenderer>().enabled = false;
        }
    }

    protected virtual void Update()
    {
        if (hasLifeTime)
        {
            // With scaleAmount 2 and lifeTime 1, scale is 1.5 times the start after 0.5 s; Lerp
            // clamps at 1, so it never passes endScale.
            transform.localScale = Vector3.Lerp(startScale, endScale, completed);
            // Reset every frame so the volume stays aligned with world axes even under a rotating
            // parent.
            transform.rotation = Quaternion.identity;
            timer += Time.deltaTime;
            completed += Time.deltaTime * inverseLifeTime;

            // With hasLifeTime false, the object neither scales nor destroys itself here.
            if (timer > lifeTime)
            {
                Destroy(gameObject);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(peopleHit == null)
        {
            peopleHit = new List<int>();
        }

        if (mine && other.gameObject.layer != LayerMask.NameToLayer("SoundTrigger"))
        {
            // The tag is read on the touched collider, but the Character component comes from its
            // root object.
            if (other.tag == "Character")
            {
                Character tempChar = other.transform.root.GetComponent<Character>();
                if(tempChar.team != team)
                {
                    // IDs are added only in Triggered and only when canHitMultiple is false, so
                    // otherwise the same character is hit on every entry.
                    if(!peopleHit.Contains(tempChar.phoView.viewID))
                    {
                        Triggered(tempChar, other);
                        // A sound that is already playing is not restarted.
                        if(hitSound && !hitSound.isPlaying)
                        {
                            hitSound.Play();
                        }
                    }
                }
            }
            else if (hasHitNonChar && other.tag != "Character" && other.tag != "Breakable" && other.gameObject.layer != LayerMask.NameToLayer("IgnoreSelf"))
            {
                // Checked before the limb branch, so with hasHitNonChar set, a limb collider not
                // tagged Character lands here, not in the limb branch.
                Triggered(other);
                if (hitSound && !hitSound.isPlaying)
                {
                    hitSound.Play();
                }
            }
            else if (other.transform.parent && canHitLimbs)
            {
                // A child collider counts as a limb when the root's first child is tagged
                // Character.
                if(other.transform.root.GetChild(0).tag == "Character")
                {
                    Character tempChar = other.transform.root.GetComponent<Character>();
                    if (tempChar.team != team)
                    {
                        if (!peopleHit.Contains(tempChar.phoView.viewID))
                        {
                            Triggered(tempChar, other);
                            if (hitSound && !hitSound.isPlaying)
                            {
                                hitSound.Play();
                            }
                        }
                    }
                }
            }
            else if (mine && other.tag == "Breakable")
            {
                // The Breakable is found on the attached rigidbody's object, and the RPC runs Hit
                // on every client, this one included.
                Breakable tempBreak = other.attachedRigidbody.gameObject.GetComponent<Breakable>();
                if (tempBreak)
                {
                    tempBreak.phoView.RPC("Hit", PhotonTargets.All);
                }
            }
        }
        else if (!mine && other.gameObject.layer != LayerMask.NameToLayer("SoundTrigger") && playHitSound)
        {
            // Copies that are not mine never reach Triggered in this class, so peopleHit stays
            // empty here and the ID check always passes.
            if (other.tag == "Character")
            {
                Character tempChar = other.transform.root.GetComponent<Character>();
                if (tempChar.team != team)
                {
                    if (!peopleHit.Contains(tempChar.phoView.viewID))
                    {
                        if (hitSound && !hitSound.isPlaying)
                        {
                            hitSound.Play();
                        }
                    }
                }
            }
            else if (hasHitNonChar && other.tag != "Character" && other.gameObject.layer != LayerMask.NameToLayer("IgnoreSelf"))
            {
                // Unlike the branch for copies flagged mine, this test has no Breakable exclusion,
                // so a Breakable contact plays the sound here.
                if (hitSound && !hitSound.isPlaying)
                {
                    hitSound.Play();
                }
            }
            else if (other.transform.parent && canHitLimbs)
            {
                if (other.transform.root.GetChild(0).tag == "Character")
                {
                    Character tempChar = other.transform.root.GetComponent<Character>();
                    if (tempChar.team != team)
                    {
                        if (!peopleHit.Contains(tempChar.phoView.viewID))
                        {
                            if (hitSound && !hitSound.isPlaying)
                            {
                                hitSound.Play();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Matches OnTriggerEnter except that Breakable is tested before the non-character branch and
    /// its component is read from other.transform.
    /// </summary>
    void OnCollisionEnter(Collision other)
    {
        if (peopleHit == null)
        {
            peopleHit = new List<int>();
        }

        if (mine && other.gameObject.layer != LayerMask.NameToLayer("SoundTrigger"))
        {
            if (other.gameObject.tag == "Character")
            {
                Character tempChar = other.transform.root.GetComponent<Character>();
                if (tempChar.team != team)
                {
                    if(!peopleHit.Contains(tempChar.phoView.viewID))
                    {
                        Debug.Log("collision hit character!!!");
                        Triggered(tempChar, other.collider);
                        if (hitSound && !hitSound.isPlaying)
                        {
                            hitSound.Play();
                        }
                    }
                }
            }
            else if (mine && other.gameObject.tag == "Breakable")
            {
                Breakable tempBreak = other.transform.GetComponent<Breakable>();
                if (tempBreak)
                {
                    tempBreak.phoView.RPC("Hit", PhotonTargets.All);
                }
            }
            else if (hasHitNonChar && other.gameObject.tag != "Character" && other.gameObject.layer != LayerMask.NameToLayer("IgnoreSelf"))
            {
                // The hook receives the collider of the object that was struck.
                Triggered(other.collider);
                if (hitSound && !hitSound.isPlaying)
                {
                    hitSound.Play();
                }
            }
            else if (other.transform.parent && canHitLimbs)
            {
                if(other.transform.root.GetChild(0).tag == "Character")
                {
                    Character tempChar = other.transform.root.GetComponent<Character>();
                    if (tempChar.team != team)
                    {
                        if (!peopleHit.Contains(tempChar.phoView.viewID))
                        {
                            Triggered(tempChar, other.collider);
                            if (hitSound && !hitSound.isPlaying)
                            {
                                hitSound.Play();
                            }
                        }
                    }
                }
            }
        }
        else if (!mine && other.gameObject.layer != LayerMask.NameToLayer("SoundTrigger") && playHitSound)
        {
            if (other.gameObject.tag == "Character")
            {
                Character tempChar = other.transform.root.GetComponent<Character>();
                if (tempChar.team != team)
                {
                    if (!peopleHit.Contains(tempChar.phoView.viewID))
                    {
                        if (hitSound && !hitSound.isPlaying)
                        {
                            hitSound.Play();
                        }
                    }
                }
            }
            else if (hasHitNonChar && other.gameObject.tag != "Character" && other.gameObject.layer != LayerMask.NameToLayer("IgnoreSelf"))
            {
                if (hitSound && !hitSound.isPlaying)
                {
                    hitSound.Play();
                }
            }
            else if (other.transform.parent && canHitLimbs)
            {
                if (other.transform.root.GetChild(0).tag == "Character")
                {
                    Character tempChar = other.transform.root.GetComponent<Character>();
                    if (tempChar.team != team)
                    {
                        if (!peopleHit.Contains(tempChar.phoView.viewID))
                        {
                            if (hitSound && !hitSound.isPlaying)
                            {
                                hitSound.Play();
                            }
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// Records the hit first, so a damage of 0 still blocks repeat hits when canHitMultiple is
    /// false; LoseLimb gets this volume's position.
    /// </summary>
    protected virtual void Triggered(Character c, Collider other)
    {
        if (!canHitMultiple)
        {
            peopleHit.Add(c.phoView.viewID);
        }
        if (damage == 0)
        {
            return;
        }
        
        c.LoseLimb(transform.position, damage);
    }

    /// <summary>
    /// Empty hook for contacts with objects that are not characters.
    /// </summary>
    protected virtual void Triggered(Collider other)
    {

    }

	/// <summary>
	/// Lets characters already hit be hit again; before the first contact the list is null and
	/// nothing happens.
	/// </summary>
	public void ClearList()
	{
		if(peopleHit != null)
		{
			peopleHit.Clear ();
		}
	}
}
