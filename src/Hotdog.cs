/*
 * A consumable: any use plays its sound, fattens the holder by 2, drops it and destroys the
 * object, all locally without an RPC.
 */
using UnityEngine;

public class Hotdog : Item {
	public override void UseItemRight(Vector3 dir)
    {
        onUseSound.Play();
        myHuman.GetFat(2f);
        // BasicDrop comes before Destroy so the holder lets go of the item before it is removed.
        BasicDrop();
        Destroy(this.gameObject);
    }

    public override void UseItemLeft(Vector3 dir)
    {
        onUseSound.Play();
        myHuman.GetFat(2f);
        BasicDrop();
        Destroy(this.gameObject);
    }

    public override void UseHead(Vector3 dir)
    {
        onUseSound.Play();
        myHuman.GetFat(2f);
        BasicDrop();
        Destroy(this.gameObject);
    }
}
