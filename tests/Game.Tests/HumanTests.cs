using System.Linq;
using UnityEngine;
using Xunit;
using static Arena;

// This player's human, driven by its keys and mouse.
public class HumanTests
{
    internal static string Vision() { return UIManager.instance.visionText.text; }
    // the hit zones a limb swings
    internal static string Zones(Component limb) { return string.Join(",", limb.GetComponentsInChildren<Trigger>().Where(t => !t.isItem).Select(t => t.name)); }

    [Fact]
    public void WalkRunJumpAndLook()
    {
        Human h = Arena.Human();
        Human other = Arena.Target<Human>("Humans/Human", new Vector3(0, 0, -5));
        Rigidbody body = h.body.main;
        // spawned away from the origin, its centre of mass is the mass centre's spot in the body
        Assert.True(Vector3.Distance(h.body.massCenter.localPosition, body.centerOfMass) < 0.01f);
        Vector3 start = body.position, otherStart = other.body.main.position;
        Game.Key(KeyCode.W, true);
        Game.Wait(0.5f);
        Assert.Equal(8, body.velocity.z, 2);
        Assert.InRange(body.position.z - start.z, 3.5f, 4.5f);
        Assert.NotEqual(0, h.body.legs[0].spring.targetPosition);
        Assert.Equal(1, h.body.running);
        Game.Key(KeyCode.LeftShift, true);
        Assert.Equal(1.25f, h.body.running);
        Game.Key(KeyCode.W, false);
        Assert.Equal(0, h.body.legs[0].spring.targetPosition);
        Assert.True(Vector3.Distance(otherStart, other.body.main.position) < 0.01f);

        // a jump from the ground only, an item beside or not
        Arena.Item<Bat>("Bat", h);
        Press(KeyCode.Space);
        Assert.True(body.velocity.y > 5);
        Game.Wait(0.2f);
        float up = body.velocity.y;
        Press(KeyCode.Space);
        Assert.True(body.velocity.y < up);
        Game.Wait(1);
        Assert.Equal(1.3f, body.position.y, 1);

        // the view turns with the mouse; Tab looks behind while held
        Game.Axis("Mouse X", 9);
        Game.Axis("Mouse X", 0);
        Assert.Equal(9, h.mouse.rotationPoint.eulerAngles.y, 0);
        Assert.True(h.cam.transform.forward.x > 0.1f);
        Game.Axis("Mouse Y", 10);
        Game.Axis("Mouse Y", 0);
        Assert.Equal(350, h.mouse.cameraPoint.localEulerAngles.x, 0);
        PlayerPrefs.SetInt("InvertY", 1);
        PlayerPrefs.SetFloat("Sensitivity", 40);
        Player1Input.instance.LoadControlScheme();
        Game.Axis("Mouse Y", 10);
        Game.Axis("Mouse Y", 0);
        Assert.Equal(10, h.mouse.cameraPoint.localEulerAngles.x, 0);
        Game.Key(KeyCode.Tab, true);
        Assert.Equal(189, h.mouse.rotationPoint.eulerAngles.y, 0);
        Game.Key(KeyCode.Tab, false);
        Assert.Equal(9, h.mouse.rotationPoint.eulerAngles.y, 0);
    }

    [Fact]
    public void PickUpEquipUseAndThrow()
    {
        Human h = Arena.Human();
        Bat bat = Arena.Item<Bat>("Bat", h);
        Assert.Equal("Bat(Clone)", Vision());
        // a short step back: one body part leaves the bat, the others still reach it
        Game.Key(KeyCode.S, true);
        Game.Wait(0.12f);
        Game.Key(KeyCode.S, false);
        Assert.Equal("Bat(Clone)", Vision());
        Press(KeyCode.Alpha2);
        Assert.Same(bat, h.heldItemRight);
        Assert.Same(h.rightHandHolder, bat.transform.parent);
        Assert.Equal("", Vision());
        Bat boots = Arena.Item<Bat>("Boots", h);
        Press(KeyCode.Alpha3);
        Assert.Same(boots, h.leftFootItem);
        Assert.Same(h.leftShoe, boots.transform.parent);

        // the right button swings the bat, the empty left hand punches: the bat takes a limb of
        // an animal beside it, the fist none of a human
        Vector3 p = h.body.main.position;
        Gorilla animal = Arena.Target<Gorilla>("Animals/Gorilla", new Vector3(p.x + 2.5f, 0, p.z));
        Human mate = Arena.Target<Human>("Humans/Human", new Vector3(p.x - 2, 0, p.z));
        Click(1);
        Click(0);
        Assert.Equal("BatTrigger(Clone)", Zones(h.rightArm));
        Assert.Equal("FistTrigger(Clone)", Zones(h.leftArm));
        Assert.Equal(4, animal.body.limbHealths.Sum());
        Assert.Equal(5, mate.body.limbHealths.Sum());

        // thrown along the camera (looking down), pickable once it has landed
        Game.Axis("Mouse Y", -90);
        Game.Axis("Mouse Y", 0);
        Press(KeyCode.Alpha2);
        Game.Wait(0.6f);
        Assert.True(bat.thrown);
        Assert.Null(h.heldItemRight);
        Assert.Null(bat.transform.parent);
        Assert.True(Vector3.Dot(bat.GetComponent<Rigidbody>().velocity.normalized, h.cam.transform.forward) > 0.8f);
        Game.Wait(0.5f);
        Assert.False(bat.thrown);
        Assert.Equal("Bat(Clone)", Vision());
        Press(KeyCode.Alpha1);
        Assert.Same(bat, h.heldItemLeft);
    }
}
