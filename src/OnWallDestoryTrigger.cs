using UnityEngine;

/// <summary>
/// Trigger that makes its owner explode when it hits a character or a non-interactable object
/// </summary>
public class OnWallDestoryTrigger : Trigger
{
    protected override void Triggered(Character c, Collider other)
    {
        base.Triggered(c, other);

        // Hitting a character makes the root character explode on every client.
        transform.root.GetComponent<Character>().phoView.RPC("Explode",PhotonTargets.All);
    }

    protected override void Triggered(Collider other)
    {
        // Objects tagged Interactable do not set off the explosion.
        if(other.tag != "Interactable")
        {
            base.Triggered(other);
            transform.root.GetComponent<Character>().phoView.RPC("Explode", PhotonTargets.All);
        }
   
        
    }
}
