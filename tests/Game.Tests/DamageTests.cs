using System.Linq;
using UnityEngine;
using Xunit;
using static Arena;
using static HumanTests;

// Hit zones of another side on this player's human, special hits and traps.
public class DamageTests
{
    [Fact]
    public void HitLimbComesOffAndIsPutBack()
    {
        Human h = Arena.Human();
        LegMovement legs = h.body;
        Arena.Hit<Trigger>(Prefabs.Fist, h.rightArm.position);
        Assert.Equal(new[] { 1, 1, 1, 1, 0 }, legs.limbHealths);
        Assert.True(legs.dcedLimbs[4]);
        Assert.True(legs.bodyMeatMeshes[4].enabled);
        Assert.False(legs.limbMeshes[4].enabled || legs.limbCols[4].GetComponent<Collider>().enabled);
        Limb arm = Object.FindObjectOfType<Limb>();
        Assert.Equal(4, arm.limbNumber);
        Assert.Equal("Bone", Vision());

        Press(KeyCode.Alpha2);
        Game.Wait(0.3f);
        Assert.False(legs.dcedLimbs[4]);
        Assert.False(legs.bodyMeatMeshes[4].enabled);
        Assert.True(legs.limbMeshes[4].enabled && legs.limbCols[4].GetComponent<Collider>().enabled);
        Assert.True(arm == null);
        Assert.Equal("", Vision());

        // a limb put back counts as on: lost three more times, the next hit still takes the arm
        for (int i = 0; i < 3; i++)
        {
            Arena.Hit<Trigger>(Prefabs.Fist, h.rightArm.position);
            Press(KeyCode.Alpha2);
            Game.Wait(0.3f);
        }
        Arena.Hit<Trigger>(Prefabs.Fist, h.rightArm.position);
        Assert.True(legs.dcedLimbs[4]);
        Assert.False(legs.dcedLimbs[0]);
    }

    [Fact]
    public void OneHitPerSwingOnTheNearestLimb()
    {
        Human h = Arena.Human();
        LegMovement legs = h.body;
        Trigger swing = Arena.Hit<Trigger>(Prefabs.Fist, h.leftArm.position);
        Assert.Equal(new[] { 1, 1, 1, 0, 1 }, legs.limbHealths);
        // the same swing reaching the other arm and the torso does not hit again
        swing.transform.position = h.rightArm.position;
        EngineHost.Step(2);
        swing.transform.position = legs.main.position;
        EngineHost.Step(2);
        Assert.Equal(4, legs.limbHealths.Sum());
        // a new swing over both legs and the torso hits one limb
        Arena.Hit<Trigger>(Prefabs.Fist, legs.main.position);
        Assert.Equal(new[] { 1, 0, 1, 0, 1 }, legs.limbHealths);
    }

    [Fact]
    public void LimbItemsDropWithItAndNoArmsUseTheHead()
    {
        Human h = Arena.Human();
        Bat bat = Arena.Item<Bat>("Bat", h);
        Press(KeyCode.Alpha2);
        Staff staff = Arena.Item<Staff>("Staff", h);
        Press(KeyCode.Alpha1);
        Bat boots = Arena.Item<Bat>("Boots", h);
        Press(KeyCode.Alpha4);
        Arena.Hit<Trigger>(Prefabs.Fist, h.rightArm.position);
        Assert.Null(h.heldItemRight);
        Assert.Null(bat.transform.parent);
        Assert.Same(staff, h.heldItemLeft);
        Assert.Same(boots, h.rightFootItem);
        Arena.Hit<Trigger>(Prefabs.Fist, h.leftArm.position);
        Assert.Null(staff.transform.parent);

        // without arms a hand key puts the item on the head, and the head swings it
        Bat other = Arena.Item<Bat>("Bat", h);
        Press(KeyCode.Alpha1);
        Assert.Same(other, h.headItem);
        Assert.Same(h.headPos, other.transform.parent);
        Click(0);
        Assert.Equal("BatTrigger(Clone)", Zones(h.head));
    }

    [Fact]
    public void LosingTheHeadKillsAndChecksTheRound()
    {
        Human h = Arena.Human();
        LegMovement legs = h.body;
        // the head is hit only once every other limb is gone
        for (int i = 1; i < 5; i++)
            Arena.Hit<Trigger>(Prefabs.Fist, legs.limbCols[i].transform.position);
        Assert.Equal(new[] { false, true, true, true, true }, legs.dcedLimbs);
        Assert.False(h.dead);
        Arena.Hit<Trigger>(Prefabs.Fist, legs.main.position);
        Assert.True(legs.dcedLimbs[0]);
        Assert.True(h.dead && h.ragdolled);
        Assert.False(legs.enabled);
        Game.Wait(0.2f);
        Assert.Contains(EngineHost.Log, l => l.Contains("Animals Win"));
    }

    [Fact]
    public void FoodKnocksSlowStunAndSteal()
    {
        Human h = Arena.Human();
        LegMovement legs = h.body;
        Rigidbody body = legs.main;
        GetFatTrigger food = Object.FindObjectOfType<GetFatTrigger>();
        Arena.Put(h, food.transform.position.x, food.transform.position.z - 3);
        Game.Key(KeyCode.W, true);
        Game.Wait(0.4f);
        Game.Key(KeyCode.W, false);
        Assert.True(food == null);
        Assert.Equal(6, legs.speed);
        Assert.Equal(5, legs.limbHealths.Sum());

        // knocked up and stunned: the keys do not move the body until the stun ends
        Arena.Hit<KnockTrigger>(Prefabs.Kick, body.position, 0);
        Assert.True(body.velocity.y > 0.5f);
        Game.Key(KeyCode.W, true);
        Game.Wait(0.3f);
        Assert.Equal(0, body.velocity.z);
        Game.Wait(1);
        Assert.Equal(6, body.velocity.z, 2);
        Game.Key(KeyCode.W, false);
        Arena.Hit<StunTrigger>(Prefabs.Dive, body.position, 0);
        Game.Key(KeyCode.W, true);
        Assert.Equal(0, body.velocity.z);
        Game.Key(KeyCode.W, false);
        Game.Wait(1.5f);

        // knocked back away from the hit, or flat (mega) for a time
        Arena.Hit<KnockTrigger>(Prefabs.Shove, body.position - Vector3.right, 0);
        Assert.True(body.velocity.x > 0.5f && !h.ragdolled);
        Game.Wait(0.6f);
        Arena.Hit<KnockTrigger>(Prefabs.Smash, body.position - Vector3.right, 0);
        Assert.True(body.velocity.x > 0.5f && h.ragdolled);
        Assert.Equal(RigidbodyConstraints.None, body.constraints);
        Game.Wait(1.6f);
        Assert.False(h.ragdolled);
        Assert.NotEqual(RigidbodyConstraints.None, body.constraints);
        Arena.Hit<KnockTrigger>(Prefabs.Lunge, body.position, 0);
        Assert.True(body.velocity.y > 0.5f && h.ragdolled);
        Game.Wait(1.6f);

        // a spray sticks to the body and slows it for a time
        GameObject spray = Resources.Load<GameObject>("Items/Sprayer").GetComponent<Sprayer>().sprayObj;
        SlowTrigger slow = Arena.Hit<SlowTrigger>(spray, h.rightArm.position, 0);
        Assert.Equal(5.9f, legs.speed, 3);
        Assert.Same(h.transform, slow.transform.root);
        Assert.True(slow.GetComponent<Rigidbody>().isKinematic);
        Game.Wait(4);
        Assert.Equal(6, legs.speed, 3);

        // a steal drops the held item and does no damage
        Bat bat = Arena.Item<Bat>("Bat", h);
        Press(KeyCode.Alpha2);
        Arena.Hit<StealTrigger>(Prefabs.Peck, h.rightArm.position);
        Assert.Null(h.heldItemRight);
        Assert.Null(bat.transform.parent);
        Assert.Equal(5, legs.limbHealths.Sum());
    }

    // a launched squad member's hit zone, here on an alpha of the other side
    static Gorilla Launched(Vector3 at)
    {
        Gorilla owner = Arena.Target<Gorilla>("Animals/Gorilla", at + Vector3.right * 2);
        GameObject zone = new GameObject("LungeZone");
        zone.AddComponent<SphereCollider>().isTrigger = true;
        OnWallDestoryTrigger t = zone.AddComponent<OnWallDestoryTrigger>();
        t.transform.parent = owner.body.main.transform;
        t.transform.position = at;
        t.hasLifeTime = false;
        t.hasHitNonChar = true;
        t.team = owner.team;
        t.mine = true;
        EngineHost.Step(2);
        return owner;
    }

    [Fact]
    public void WallDestroyInstaKillAndBreakables()
    {
        Human h = Arena.Human();
        // the zone explodes its owner on a character (who is hit) or on a wall
        Gorilla owner = Launched(h.rightArm.position);
        Assert.True(owner.dead && owner.body.dcedLimbs.All(d => d));
        Assert.True(h.body.dcedLimbs[4]);
        Gorilla other = Launched(new Vector3(0, 1.5f, 56.8f));
        Assert.True(other.dead);

        // the breakable door breaks on the third punch
        BreakableDoor door = Object.FindObjectOfType<BreakableDoor>();
        Arena.Put(h, 0, -22);
        Click(0);
        Assert.True(door.hitSound.isPlaying);
        Game.Wait(0.6f);
        Click(0);
        Game.Wait(0.6f);
        Assert.True(door.GetComponent<Rigidbody>().isKinematic);
        Click(0);
        Assert.False(door.GetComponent<Rigidbody>().isKinematic);
        Assert.False(door.script.enabled);
        Game.Wait(0.3f);
        Assert.False(door.trigger.enabled);

        // the grinder blows a human apart
        Arena.Put(h, 150, 147);
        Game.Key(KeyCode.W, true);
        Game.Wait(0.3f);
        Assert.True(h.dead && h.body.dcedLimbs.All(d => d));
    }

    [Fact]
    public void BlastsThatHitWallsBreakABreakableDoor()
    {
        Arena.Map("human");
        BreakableDoor door = Object.FindObjectOfType<BreakableDoor>();
        GameObject blast = Prefabs.EggBomb.GetComponent<OstrichBomb>().trigger;
        for (int i = 0; i < 3; i++)
            Arena.Hit<KnockTrigger>(blast, door.transform.position + Vector3.up * 2);
        Assert.False(door.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void BearTrapClampsTheNearestFootUntilThreeJumps()
    {
        Human h = Arena.Human();
        // a trap set ahead, a little to the right, and walked into
        BearTrap Trap()
        {
            Vector3 p = h.body.main.position;
            BearTrap t = PhotonNetwork.Instantiate("Items/BearTrapSet", new Vector3(p.x + 0.3f, 0.2f, p.z + 2), Quaternion.identity, 0).GetComponent<BearTrap>();
            t.isMine = true;
            Game.Wait(1.1f);
            Game.Key(KeyCode.W, true);
            Game.Wait(0.2f);
            Game.Key(KeyCode.W, false);
            return t;
        }
        BearTrap trap = Trap();
        Rigidbody foot = h.body.feets[1];
        Assert.Null(foot.transform.parent);
        Assert.Equal(RigidbodyConstraints.FreezeAll, foot.constraints);
        Vector3 caught = foot.position;
        Assert.True(Vector3.Distance(trap.transform.position, caught) < 0.01f);
        Assert.NotNull(h.body.feets[0].transform.parent);
        for (int i = 0; i < 3; i++)
        {
            Assert.Null(foot.transform.parent);
            Press(KeyCode.Space);
            Game.Wait(1);
        }
        // freed by leaving the leg in the trap
        Assert.NotNull(foot.transform.parent);
        Assert.True(h.body.dcedLimbs[2]);
        Limb leg = Object.FindObjectOfType<Limb>();
        Assert.Equal(2, leg.limbNumber);
        Assert.True(Vector3.Distance(caught, leg.transform.position) < 0.1f);
        // with the right leg gone, clear of the first trap, the next one takes the left foot
        Arena.Put(h, h.body.main.position.x + 3, 0);
        trap = Trap();
        Assert.NotNull(foot.transform.parent);
        Assert.Equal(trap.transform.position, h.body.feets[0].position);
        // a third trap finds no free foot and clamps none
        Arena.Put(h, h.body.main.position.x + 3, 0);
        Trap();
        Assert.False(h.body.dcedLimbs[0]);
    }
}
