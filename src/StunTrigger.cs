using UnityEngine;

/// <summary>
/// Trigger that stuns a character
/// </summary>
public class StunTrigger : Trigger
{
    public float time;

    protected override void Triggered(Character c, Collider other)
    {
        base.Triggered(c, other);

        //stun character
        c.phoView.RPC("StunMe", PhotonTargets.All, time);
    }
}
