using UnityEngine;
using Xunit;
using static Arena;

// The babies of an alpha, as this player's gorilla and kangaroo lead them.
public class SquadTests
{
    [Fact]
    public void BabiesFollowRideAndAreUsedUp()
    {
        Gorilla g = AnimalTests.PlayerGorilla();
        g.quickCast = true;
        Squad first = g.mySquad[0], second = g.mySquad[1];
        Assert.All(g.mySquad, s => Assert.True(s.alpha == g && s.team == g.team));
        Assert.All(g.mySquad, s => Assert.True(Vector3.Distance(s.body.massCenter.localPosition, s.body.main.centerOfMass) < 0.01f));
        // the first rides on the back, the other follows when the alpha gets away
        Assert.Equal(g.backSpot, first.body.main.transform.parent);
        Assert.DoesNotContain(first.body.GetComponentsInChildren<Collider>(), c => c.enabled);
        g.body.main.position += new Vector3(0, 0, 25);
        EngineHost.Step(2);
        Vector3 toAlpha = g.body.main.position - second.body.main.position;
        Assert.True(Vector3.Dot(second.body.main.velocity, toAlpha.normalized) > 4);
        // slowed by 3 for a second, it follows at half its pace
        second.phoView.RPC("SlowMe", PhotonTargets.All, 3f, 1f);
        EngineHost.Step(2);
        Assert.True(Vector3.Dot(second.body.main.velocity, toAlpha.normalized) < 4);
        // E smashes the rider into the ground, the next one climbs on and R throws it
        // (the next one's hand with a collider, as a ragdoll's hands have: off on the back, on again after)
        Collider hand = second.bodyParts.lHand.gameObject.AddComponent<SphereCollider>();
        Press(KeyCode.E);
        Assert.Equal(first.transform, first.body.main.transform.parent);
        // its leap rises from the start on, toward the spot ahead of the alpha
        Game.Wait(0.6f);
        Vector3 from = first.body.main.position;
        Game.Wait(0.1f);
        Assert.True(first.body.main.position.y > from.y + 1 && first.body.main.position.z > from.z + 1);
        Game.Wait(0.6f);
        Assert.True(first.dead);
        Assert.Equal(g.backSpot, second.body.main.transform.parent);
        Press(KeyCode.R);
        Assert.True(hand.enabled);
        Game.Wait(0.8f);
        Assert.Equal(second.transform, second.body.main.transform.parent);
        Assert.True(second.rbMove == null);
        Assert.True(second.body.main.velocity.magnitude > 10);
        Assert.Empty(g.mySquad);
    }

    [Fact]
    public void ABabyLosesLimbsAndLeavesTheSquadWhenItsHeadGoes()
    {
        Gorilla g = AnimalTests.PlayerGorilla();
        Squad baby = g.mySquad[1];
        // an animal's hit zone spares it, a human's takes its arm
        Arena.Hit<Trigger>(Prefabs.Fist, baby.bodyParts.lForearm.position);
        Assert.False(baby.body.dcedLimbs[3]);
        Arena.Hit<Trigger>(Prefabs.Fist, baby.bodyParts.lForearm.position, 1, "Humans/Human");
        Assert.True(baby.body.dcedLimbs[3]);
        Assert.Contains(g.mySquad, s => s == baby);
        Arena.Hit<Trigger>(Prefabs.Fist, baby.body.limbCols[0].transform.position, 1, "Humans/Human");
        Assert.True(baby.dead && baby.body.dcedLimbs[0]);
        Assert.DoesNotContain(g.mySquad, s => s == baby);
        Assert.Single(g.mySquad);
    }

    [Fact]
    public void TheKangarooLaunchesTheBabyInItsPouchAndReloadsTheNext()
    {
        Kangaroo k = AnimalTests.TakeAlpha<Kangaroo>();
        k.quickCast = true;
        Squad first = k.mySquad[0], second = k.mySquad[1];
        Assert.Equal(k.pouch, first.body.main.transform.parent);
        Assert.NotEqual(k.pouch, second.body.main.transform.parent);
        Press(KeyCode.R);
        Game.Wait(0.7f);
        Assert.Contains(PhotonHost.Sent, m => m.Method == "AbilityTwo" && m.ViewID == first.phoView.viewID);
        Assert.True(first.body.main.velocity.magnitude > 10);
        Assert.Equal(k.pouch, second.body.main.transform.parent);
        Assert.Equal(new[] { second }, k.mySquad);
    }
}
