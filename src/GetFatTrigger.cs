/*
 * A Trigger that, when set off by a character, tells every client to fatten that character and
 * then removes itself.
 */
using UnityEngine;

public class GetFatTrigger : Trigger {
    public float slowAmount = 2;
    protected override void Triggered(Character c, Collider other)
    {
        base.Triggered(c, other);
        // The GetFat RPC runs on the character's own PhotonView, so every client applies the same
        // slowAmount.
        c.phoView.RPC("GetFat", PhotonTargets.All, slowAmount);
        // Destruction goes through an RPC to all clients so the food object disappears everywhere,
        // not only here.
        GetComponent<PhotonView>().RPC("DestroyFood"
            , PhotonTargets.All );
    }

    [PunRPC]
    public void DestroyFood()
    {
        Destroy(this.gameObject);
    }
}
