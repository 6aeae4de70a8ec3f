using System.Linq;
using UnityEngine;
using Xunit;
using static Arena;

// The animals on the map, driven by this player's keys and mouse.
public class AnimalTests
{
    // This player's animal as a round spawns it (AnimalManager picks the gorilla)
    internal static Gorilla PlayerGorilla()
    {
        Arena.Map("animal");
        EngineHost.SeedRandom(3);
        AnimalManager.instance.SpawnAnimal();
        EngineHost.Run(0.4f);
        return Object.FindObjectOfType<Gorilla>();
    }

    // This player's animal of another kind, as a map whose isAnimal names it spawns it
    internal static T TakeAlpha<T>() where T : Animal
    {
        Arena.Map("animal");
        EngineHost.SeedRandom(3);
        AnimalManager.instance.isAnimal = System.Array.IndexOf(AnimalManager.instance.animals, typeof(T).Name);
        AnimalManager.instance.SpawnAnimal();
        EngineHost.Run(0.4f);
        return Object.FindObjectOfType<T>();
    }

    internal static int Sent(string method) { return PhotonHost.Sent.Count(m => m.Kind == "RPC" && m.Method == method); }
    static Transform Fist() { return Object.FindObjectsOfType<Trigger>().First(t => t.name.StartsWith("FistTrigger")).transform.parent; }

    [Fact]
    public void SpawnedAnimalIsThisPlayers_EachMoveKeepsItsOwnCooldown()
    {
        Gorilla g = PlayerGorilla();
        Assert.True(g.playerControlled && g.body.enabled && g.cam.enabled && g.mouseLook.enabled);
        Assert.False(g.ai.enabled);
        Assert.Equal(PhotonNetwork.player, PhotonHost.Sent.Last(m => m.Method == "RPCControlAnimal").Args[0]);
        float slerp = g.mouseLook.slerpTime;
        // the right fist takes a limb of a human beside it
        Vector3 p = g.body.main.position;
        Human human = Arena.Target<Human>("Humans/Human", new Vector3(p.x + 2, 0, p.z));
        Click(0);
        Assert.Equal(g.bodyParts.rHand.transform, Fist());
        Assert.Equal(4, human.body.limbHealths.Sum());
        g.quickCast = true;
        KeyCode[] keys = { KeyCode.Space, KeyCode.E, KeyCode.R, KeyCode.LeftShift };
        string[] moves = { "BasicAttack", "JumpMove", "AbilityOne", "AbilityTwo", "SprintMove" };
        for (int round = 0; round < 2; round++)
        {
            Click(0);
            foreach (KeyCode k in keys)
                Press(k);
        }
        Assert.All(moves, m => Assert.Equal(1, Sent(m)));
        Assert.All(g.cooldown, Assert.True);
        Game.Wait(1f);
        // basic and jump last 1 s, the sprint move and abilities 5 s
        Assert.Equal(new[] { false, true, false, true, true }, g.cooldown);
        // the quick turns of the attack and abilities overlapped and left the turn speed as it was
        Assert.Equal(slerp, g.mouseLook.slerpTime);
    }

    [Fact]
    public void WithoutQuickCastTheAimerShowsAndAClickFires()
    {
        Gorilla g = PlayerGorilla();
        Press(KeyCode.E);
        Assert.True(g.aimer.activeSelf);
        Assert.Equal(0, Sent("AbilityOne"));
        // E pressed with the click held fires where the aimer stands
        EngineHost.SetMouseButton(0, true);
        Game.Key(KeyCode.E, true);
        EngineHost.SetMouseButton(0, false);
        Game.Key(KeyCode.E, false);
        SentMessage fired = PhotonHost.Sent.Single(m => m.Method == "AbilityOne");
        Assert.Equal(g.aimer.transform.position, (Vector3)fired.Args[0]);
        Assert.Equal(0, Sent("BasicAttack"));
        Game.Wait(0.3f);
        Assert.False(g.aimer.activeSelf);
        g.quickCast = true;
        Press(KeyCode.R);
        Assert.Equal(1, Sent("AbilityTwo"));
        Assert.True(g.cooldown[4]);
    }

    [Fact]
    public void BothArmsGoneMakesAHeadbutt()
    {
        Gorilla g = PlayerGorilla();
        g.phoView.RPC("DisconnectLimb", PhotonTargets.All, g.raLIMB, false);
        Click(0);
        Assert.Equal(1, Sent("BasicAttack"));
        g.phoView.RPC("DisconnectLimb", PhotonTargets.All, g.laLIMB, false);
        Game.Wait(1f);
        Click(0);
        Assert.Equal(1, Sent("HeadAttack"));
        Assert.Equal(1, Sent("BasicAttack"));
        // the basic cooldown doubles once for an armless gorilla
        Assert.Equal(2f, g.cooldowns[0]);
        Game.Wait(1f);
        Assert.True(g.cooldown[0]);
    }

    [Fact]
    public void AnimalOfAPlayerWhoLeftFallsApart()
    {
        Arena.Map("animal");
        Animal[] animals = new Animal[2];
        string[] names = { "Rex", "Ann" };
        for (int i = 0; i < 2; i++)
        {
            PhotonPlayer p = PhotonHost.AddRemotePlayer(names[i]);
            EngineHost.Step();
            animals[i] = PhotonHost.RemoteInstantiate(names[i], "Animals/Kangaroo", new Vector3(10 * i, 1, 0), Quaternion.identity).GetComponent<Animal>();
            PhotonHost.RemoteRpc(names[i], animals[i].phoView.viewID, "RPCControlAnimal", p);
        }
        Game.Wait(1.2f);
        Assert.False(animals[0].phoView.isMine);
        PhotonHost.RemoveRemotePlayer("Rex");
        Game.Wait(1.2f);
        // the master takes over the left player's animal and ends it; the other one plays on
        Assert.True(animals[0].phoView.isMine);
        Assert.True(animals[0].dead);
        Assert.False(animals[1].dead);
        Assert.Equal(1, Sent("DisconnectAllLimbs"));
    }

    [Fact]
    public void GorillaMoves()
    {
        Gorilla g = PlayerGorilla();
        g.quickCast = true;
        // punches take turns: right hand, then left
        Click(0);
        Press(KeyCode.Space);
        Assert.True(g.body.main.velocity.y > 5);
        Game.Wait(1f);
        Click(0);
        Assert.Equal(g.bodyParts.lHand.transform, Fist());
        // the landing smashes the ground
        Game.Wait(1.2f);
        Assert.Equal(1, Sent("SmashGround"));
        Assert.Contains(Object.FindObjectsOfType<KnockTrigger>(), t => t.name.StartsWith("SmashTrigger") && t.transform.parent == g.body.main.transform && t.mine);
        // the chest pound gives a speed boost
        Press(KeyCode.LeftShift);
        Assert.True(g.casting);
        Game.Wait(2.1f);
        Assert.Equal(16f, g.body.speed);
        // without babies R leaps and E smashes the gorilla itself
        foreach (Squad s in g.mySquad.ToArray())
            s.phoView.RPC("Explode", PhotonTargets.All);
        Game.Axis("Mouse X", 60);
        Game.Axis("Mouse X", 0);
        Press(KeyCode.R);
        Assert.True(g.body.main.velocity.magnitude > 5);
        // the leap heads for the aim spot, where the view turned to the right
        Assert.True(g.body.main.velocity.x > g.body.main.velocity.z);
        Press(KeyCode.E);
        Game.Wait(1.1f);
        Assert.True(g.dead);
    }

    [Fact]
    public void KangarooMoves()
    {
        Kangaroo k = TakeAlpha<Kangaroo>();
        Assert.Equal(k.pouch, k.mySquad[0].body.main.transform.parent);
        Click(0);
        Assert.Equal(k.bodyParts.rHand.transform, Fist());
        Game.Wait(1.7f);
        // a jump, then a double jump that kicks the baby in the pouch down
        Game.Key(KeyCode.Space, true);
        Assert.Equal(1, Sent("JumpMove"));
        Game.Key(KeyCode.Space, false);
        Game.Wait(1f);
        Press(KeyCode.Space);
        Assert.Equal(1, Sent("DoubleJumpMove"));
        Assert.Single(k.mySquad);
        Assert.True(k.body.main.velocity.y > 10);
        // eating the next baby makes it strong
        Game.Wait(0.3f);
        Press(KeyCode.LeftShift);
        Game.Wait(2.1f);
        Assert.Empty(k.mySquad);
        Assert.Equal(k.strongManTrigger, k.basicTrigger);
        Assert.True(k.GetComponent<KangarooLegMovement>().canWalk);
        // E kicks below it, R (no baby left) flips with a kick on the tail
        k.quickCast = true;
        Press(KeyCode.E);
        Game.Wait(0.15f);
        Assert.Contains(Object.FindObjectsOfType<KnockTrigger>(), t => t.name.StartsWith("SmashTrigger") && t.mine && t.transform.parent == k.body.main.transform);
        Press(KeyCode.R);
        Assert.Contains(Object.FindObjectsOfType<KnockTrigger>(), t => t.name.StartsWith("KickTrigger") && t.mine && t.transform.parent == k.body.limbCols[5].transform.GetChild(0));
    }

    [Fact]
    public void OstrichMoves()
    {
        Ostrich o = TakeAlpha<Ostrich>();
        o.quickCast = true;
        // a shorter sprint cooldown (an inspector value) lets the charge follow the dive
        o.cooldowns[1] = 1f;
        Click(0);
        Assert.Contains(Object.FindObjectsOfType<StealTrigger>(), t => t.transform.parent == o.oHead.transform);
        // in the air a press flaps, holding it glides
        Press(KeyCode.Space);
        Game.Wait(0.3f);
        Game.Key(KeyCode.Space, true);
        Assert.Equal(1, Sent("Flap"));
        Game.Wait(0.35f);
        Assert.Equal(40f, o.body.main.velocity.magnitude, 1);
        // an egg bomb, then a dive bomb out of the glide
        Press(KeyCode.E);
        OstrichBomb bomb = Object.FindObjectOfType<OstrichBomb>();
        Press(KeyCode.LeftShift);
        Game.Key(KeyCode.Space, false);
        Assert.True(o.body.main.velocity.y < -50);
        Assert.Contains(Object.FindObjectsOfType<StunTrigger>(), t => t.transform.parent == o.oHead.transform && t.mine);
        // the egg explodes after its fuse
        Game.Wait(2.2f);
        Assert.True(bomb == null);
        Assert.Contains(Object.FindObjectsOfType<KnockTrigger>(), t => t.name.StartsWith("Explosion") && t.mine);
        // a charge along the ground
        Press(KeyCode.LeftShift);
        Game.Wait(0.2f);
        Assert.True(o.casting);
        Assert.Equal(40f, o.body.main.velocity.magnitude, 1);
    }

    [Fact]
    public void AiAlphasIdleShowTheirPhraseAndAreHandedOver()
    {
        Arena.Map("human");
        EngineHost.SeedRandom(3);
        AnimalManager.instance.SpawnAlphas();
        Animal[] alphas = Object.FindObjectsOfType<Animal>();
        foreach (Animal a in alphas)
            a.ai.idleTime = 1;
        Game.Wait(1.1f);
        Assert.Equal(3, alphas.Length);
        foreach (Animal a in alphas)
        {
            Assert.True(a.ai.enabled && !a.playerControlled);
            Assert.True(Vector3.Distance(a.body.main.position, AnimalManager.instance.alphaSpawnPosition.transform.position) < 4);
            Assert.Contains(PhotonHost.Sent, m => m.Method == "RandomAnimation" && m.ViewID == a.phoView.viewID);
        }
        Gorilla g = alphas.OfType<Gorilla>().Single();
        Assert.True(g.animating);
        Assert.Equal(2, g.mySquad.Count);
        // another client takes one over
        PhotonPlayer ann = PhotonHost.AddRemotePlayer("ann");
        PhotonHost.RemoteRpc("ann", g.phoView.viewID, "RPCControlAnimal", ann);
        EngineHost.Step();
        Assert.True(g.playerControlled && !g.ai.enabled && !g.body.enabled);
    }
}
