using UnityEngine;

/// <summary>
/// Trigger that slows a character down, can be held down
/// </summary>
public class SlowTrigger : Trigger
{
    public float slowAmount = .1f;
    public float slowTime = 4f;
    protected override void Triggered(Character c, Collider other)
    {
        base.Triggered(c, other);

        //slow character
        c.phoView.RPC("SlowMe", c.phoView.owner, slowAmount,slowTime);
    }
}
