/*
 * Drives a local human through picking up and using each item kind, then through the map's doors,
 * lever and gate, and checks the scene after fixed waits. The Take helper spawns an item beside
 * the human and presses a pickup key, which puts it in the slot that key selects: Alpha1 for the
 * left hand and Alpha2 for the right. Click or Game.Mouse then uses that hand's item, with button
 * 0 for the left hand and 1 for the right. The tests then assert on ammo, spawned objects, limb
 * flags or hinge targets. The assertions are timed against the waits, so a shorter wait can check
 * before the effect exists.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Arena;
using static HumanTests;

// What each item kind does in this player's hands, and the map's doors, lever and gate.
public class ItemTests
{
    // picks the item up with a key, uses it with that hand's button
    static T Take<T>(string name, Human h, KeyCode key) where T : Item
    {
        T item = Arena.Item<T>(name, h);
        Press(key);
        return item;
    }

    [Fact]
    public void GunsShootAndStaffGlovesSwing()
    {
        // the ray hits the limb it meets; the empty gun clicks
        Human h = Arena.Human();
        Gun gun = Take<Gun>("Gun", h, KeyCode.Alpha2);
        // A single round, so the second click below meets an empty clip.
        gun.ammoCount = 1;
        Vector3 muzzle = gun.shootPos.position;
        // The target stands eight units ahead of the muzzle on z, at ground level, so the ray from
        // the right hand reaches its body.
        Human target = Arena.Target<Human>("Humans/Human", new Vector3(muzzle.x, 0, muzzle.z + 8));
        Click(1);
        Game.Wait(0.6f);
        Assert.Equal(0, gun.ammoCount);
        // Exactly one flagged limb shows that the ray stops at the first limb it meets instead of
        // passing through.
        Assert.Equal(1, target.body.dcedLimbs.Count(d => d));
        // The shot leaves one line renderer behind as its visible trace.
        Assert.Single(Object.FindObjectsOfType<LineRenderer>());
        Game.Wait(0.5f);
        Click(1);
        Game.Wait(0.6f);
        // The empty click plays its clip, and ammo stays at zero instead of going below it.
        Assert.True(gun.emptyClip.isPlaying);
        Assert.Equal(0, gun.ammoCount);

        // a blaster's bullet flies and explodes where it hits (the ground ahead)
        Gun blaster = Take<Gun>("Blaster", h, KeyCode.Alpha1);
        // Looking 30 degrees down makes the blaster's bullet hit the ground ahead instead of
        // flying on.
        Game.Axis("Mouse Y", -30);
        Game.Axis("Mouse Y", 0);
        Click(0);
        Game.Wait(0.55f);
        // One shot leaves two rounds, and the bullet is still in flight at 0.55 s.
        Assert.Equal(2, blaster.ammoCount);
        Assert.Single(Object.FindObjectsOfType<Bullet>());
        // By 0.75 s the bullet is gone, and an Explosion knock trigger stands where it hit.
        Game.Wait(0.2f);
        Assert.Empty(Object.FindObjectsOfType<Bullet>());
        Assert.Contains(Object.FindObjectsOfType<KnockTrigger>(), t => t.name == "Explosion(Clone)");
        // Pressing each hand's key again throws its item, which frees both hands for the staff and
        // gloves. The wait lets the thrown items land.
        Press(KeyCode.Alpha1);
        Press(KeyCode.Alpha2);
        Game.Wait(1);

        // A melee item's swing shows as its own trigger on the swinging arm instead of the fist's.
        Take<Staff>("Staff", h, KeyCode.Alpha1);
        Click(0);
        Assert.Equal("StaffTrigger(Clone)", Zones(h.leftArm));
        Take<BoxingGloves>("BoxingGloves", h, KeyCode.Alpha2);
        Click(1);
        Assert.Equal("GloveTrigger(Clone)", Zones(h.rightArm));
    }

    [Fact]
    public void HotdogSprayerAndBearTrap()
    {
        Human h = Arena.Human();
        Hotdog dog = Take<Hotdog>("Hotdog", h, KeyCode.Alpha1);
        Click(0);
        // Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
        // see. Eating the hotdog destroys it, empties the left hand and sets speed to 6.
        Assert.True(dog == null);
        Assert.Null(h.heldItemLeft);
        Assert.Equal(6, h.body.speed);
        Game.Wait(1);

        // sprays while the button is held
        Take<Sprayer>("Sprayer", h, KeyCode.Alpha1);
        // Holds the button down instead of clicking, so the sprayer keeps firing.
        Game.Mouse(0, true);
        Game.Wait(0.3f);
        int sprayed = Object.FindObjectsOfType<SlowTrigger>().Length;
        Game.Wait(0.3f);
        // At least three slow triggers after 0.3 s and at least three more in the next 0.3 s show
        // that spraying goes on while the button is held.
        Assert.InRange(sprayed, 3, Object.FindObjectsOfType<SlowTrigger>().Length - 3);
        Game.Mouse(0, false);
        sprayed = Object.FindObjectsOfType<SlowTrigger>().Length;
        Game.Wait(0.3f);
        // After release the count stays flat, and the BASIC cooldown flag is cleared.
        Assert.Equal(sprayed, Object.FindObjectsOfType<SlowTrigger>().Length);
        Assert.False(h.cooldown[h.BASIC]);

        // another client's human sprays here until its owner stops
        PhotonHost.AddRemotePlayer("ann");
        Human ann = PhotonHost.RemoteInstantiate("ann", "Humans/Human", new Vector3(5, 1, 0), Quaternion.identity).GetComponent<Human>();
        int hers = PhotonHost.RemoteInstantiate("ann", "Items/Sprayer", new Vector3(5, 1, 1), Quaternion.identity).GetComponent<PhotonView>().viewID;
        // PickUpItem takes the item's view id and a limb id, and laLIMB puts the sprayer in her
        // left arm. UseLeft then starts her spray as her client would.
        PhotonHost.RemoteRpc("ann", ann.phoView.viewID, "PickUpItem", hers, ann.laLIMB);
        PhotonHost.RemoteRpc("ann", ann.phoView.viewID, "UseLeft", Vector3.forward);
        Game.Wait(0.3f);
        // this client's release stops its own sprayer only
        Click(0);
        Game.Wait(0.1f);
        // Her BASIC cooldown stays set through the local release. Only her StopSpray RPC on the
        // sprayer's view clears it.
        Assert.True(ann.cooldown[ann.BASIC]);
        PhotonHost.RemoteRpc("ann", hers, "StopSpray");
        Game.Wait(0.1f);
        Assert.False(ann.cooldown[ann.BASIC]);

        // the trap item is used up setting a trap
        BearTrap_Item trap = Take<BearTrap_Item>("BearTrap", h, KeyCode.Alpha2);
        // After 0.7 s the trap item is destroyed, the right hand is empty and a BearTrap object
        // exists in the scene.
        Click(1);
        Game.Wait(0.7f);
        Assert.True(trap == null);
        Assert.Null(h.heldItemRight);
        Assert.NotNull(Object.FindObjectOfType<BearTrap>());
    }

    [Fact]
    public void DoorsLeverAndGate()
    {
        Human h = Arena.Human();
        Door cage = MapManager.instance.cageDoors[0];
        // Put places the human 1.5 units short of the object on z, so its vision names the object
        // and the key acts on it.
        Arena.Put(h, cage.transform.position.x, cage.transform.position.z - 1.5f);
        Assert.Equal("CageDoor 1", Vision());
        Press(KeyCode.Alpha1);
        // The cage door takes about 2.6 s to swing to 90 degrees, and using it leaves the left
        // hand empty.
        Game.Wait(2.6f);
        Assert.True(cage.open);
        Assert.Equal(90, cage.door.localEulerAngles.y, 0);
        Assert.Null(h.heldItemLeft);

        HingeDoor door = Object.FindObjectOfType<HingeDoor>();
        Arena.Put(h, door.transform.position.x, door.transform.position.z - 1.5f);
        Press(KeyCode.Alpha2);
        // Each press toggles the hinge spring's target between 90 and 0.
        Assert.Equal(90, door.doorHinge.spring.targetPosition);
        Press(KeyCode.Alpha2);
        Assert.Equal(0, door.doorHinge.spring.targetPosition);

        // the lever starts the terminal, whose last line powers the park
        HingeLever lever = Object.FindObjectOfType<HingeLever>();
        Arena.Put(h, lever.transform.position.x, lever.transform.position.z - 1.5f);
        Press(KeyCode.Alpha2);
        Assert.Equal(45, lever.leverHinge.spring.targetPosition);
        // The lever goes to 45 at once, but the lights stay off until the terminal prints its last
        // line, which takes about 1.6 s.
        Assert.False(MapManager.instance.lights[0].enabled);
        Game.Wait(1.6f);
        Assert.StartsWith("Booting park.", lever.terminal.GetComponent<Text>().text);
        Assert.True(MapManager.instance.powerOn);
        Assert.True(MapManager.instance.lights.All(l => l.enabled));

        GateButton button = Object.FindObjectOfType<GateButton>();
        // The closed position is kept so the test can check that the gate rises exactly 4 units
        // and comes back to the same spot.
        Vector3 shut = button.door.transform.position;
        Arena.Put(h, button.transform.position.x, button.transform.position.z - 1.5f);
        Press(KeyCode.Alpha2);
        Game.Wait(1.2f);
        Assert.Equal(shut + Vector3.up * 4, button.door.transform.position);
        Press(KeyCode.Alpha2);
        Game.Wait(1.2f);
        Assert.Equal(shut, button.door.transform.position);
    }
}
