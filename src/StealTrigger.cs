/*
 * When the trigger hits a Human, records its view ID and asks all clients to drop one item,
 * checked from right hand to left hand, then feet, then head. Base Triggered runs only when
 * nothing is held or the character is not a Human.
 */
using UnityEngine;

/// <summary>
/// Trigger that makes a human drop one of its items
/// </summary>
public class StealTrigger : Trigger
{
    protected override void Triggered(Character c, Collider other)
    {
        peopleHit.Add(c.phoView.viewID);

        // Any exception, including a failed cast for a non-Human character, sends control to the
        // base handling.
        try
        {
            Human h = (Human)c;

            if (h.heldItemRight)
            {
                h.phoView.RPC("BasicDropItem", PhotonTargets.All, h.raLIMB);
            }
            else if (h.heldItemLeft)
            {
                h.phoView.RPC("BasicDropItem", PhotonTargets.All, h.laLIMB);
            }

            else if (h.leftFootItem)
            {
                h.phoView.RPC("BasicDropItem", PhotonTargets.All, 1);
            }

            else if (h.rightFootItem)
            {
                h.phoView.RPC("BasicDropItem", PhotonTargets.All, 2);
            }

            else if (h.headItem)
            {
                h.phoView.RPC("BasicDropItem", PhotonTargets.All, 0);
            }
            else
            {
                base.Triggered(c, other);
            }
        }
        catch
        {
            base.Triggered(c, other);
        }
    }
}
