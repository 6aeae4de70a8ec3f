using UnityEngine;

/// <summary>
/// Trigger that knocks a character up or back, can be held down
/// </summary>
public class KnockTrigger : Trigger
{
    /// <summary>
    /// Compared against the UP, BACK, MEGA and UPMEGA constants; other values only run the base
    /// behaviour.
    /// </summary>
    public int type;
    const int UP = 0;
    const int BACK = 1;
    const int MEGA = 2;
    const int UPMEGA = 3;
    public float force = 100f;
    public float time;
    public string[] TYPES = { "UP", "BACK" , "MEGA", "UPMEGA"};

    protected override void Triggered(Character c, Collider other)
    {

            base.Triggered(c, other);

        //Up
        if (type == UP)
        {
            // The RPC goes only to the view's owner, so knockback runs on that client.
            c.phoView.RPC("KnockUp", c.phoView.owner, force, time);
        }
        //Knock target character back
        else if(type == BACK)
        {
            // Direction is flattened to the ground plane so BACK and MEGA push horizontally away
            // from the attacker.
            Vector3 closest = new Vector3(other.transform.position.x, 0, other.transform.position.z);
            Vector3 us = new Vector3(attacker.transform.position.x, 0, attacker.transform.position.z);
            c.phoView.RPC("KnockMeBack", c.phoView.owner, (closest - us).normalized, force,time);
        }
        else if (type == MEGA)
        {
            Vector3 closest = new Vector3(other.transform.position.x, 0, other.transform.position.z);
            Vector3 us = new Vector3(attacker.transform.position.x, 0, attacker.transform.position.z);
            c.phoView.RPC("KnockMeBackMega", c.phoView.owner, (closest - us).normalized, force, time);
        }
        else if (type == UPMEGA)
        {
            c.phoView.RPC("KnockUpMega", c.phoView.owner, force, time);
        }
    }
}
