/*
 * Pressing it toggles the linked gate on every client through an RPC.
 */
using UnityEngine;

public class GateButton : Interactable
{

    public GateDoor door;

    public override void Interact()
    {
        door.phoView.RPC("Move", PhotonTargets.All);
    }
}
