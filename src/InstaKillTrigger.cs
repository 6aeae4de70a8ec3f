/*
 * A Trigger that makes the character that set it off explode on all clients.
 */
using UnityEngine;

public class InstaKillTrigger : Trigger {

    protected override void Triggered(Character c, Collider other)
    {
        base.Triggered(c, other);
        c.phoView.RPC("Explode", PhotonTargets.All);
    }
}
