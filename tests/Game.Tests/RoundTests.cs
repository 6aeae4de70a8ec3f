using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;
using static Arena;
using Object = UnityEngine.Object;

// The round: classic and brawl starts, the round's end, the in-game menu and spectating.
public class RoundTests
{
    static readonly string[] Others = { "ann", "cat", "dan" };

    // A custom game made from the menu, with ann, cat and dan in it
    internal static void CustomLobby(int seed, bool brawl)
    {
        Connect(seed);
        Game.Click("CustomGame");
        if (brawl)
            Game.Click("NextMode");
        Game.Click("CreateGame");
        Game.Wait(0.5f);
        foreach (string n in Others)
            PhotonHost.AddRemotePlayer(n);
        EngineHost.Step();
        PlayRemoteTeams();
    }

    // Each other client takes the team (and number) the master's SendTeam gives it
    static void PlayRemoteTeams()
    {
        foreach (SentMessage m in PhotonHost.Sent.FindAll(m => m.Method == "SendTeam" && !m.Player.isLocal))
        {
            Hashtable props = new Hashtable { { "team", m.Args[0] } };
            if ((int)m.Args[1] != -1)
                props["teamNumber"] = m.Args[1];
            PhotonHost.SetRemoteProperties(m.Player.name, props);
        }
        PhotonHost.Sent.RemoveAll(m => m.Method == "SendTeam");
        EngineHost.Step();
    }

    // The master clicks Start: 3 s countdown, a 2 s fade, the map loads, the round starts
    static float StartCustomRound()
    {
        Game.Click("StartGame");
        Game.Wait(4.1f);
        float fade = ZooicideNetworkManager.instance.menuFader.GetComponent<UnityEngine.UI.Image>().color.a;
        Game.Wait(1.4f);
        return fade;
    }

    // Joins ann's public Classic room from the game list: ann is its master, cat a player
    internal static void JoinAnnsRoom(int inGame)
    {
        Connect(0);
        Game.Click("GameList");
        Game.RemoteRoom("ann", "Zoo", "Public", new Hashtable { { "inGame", inGame } });
        Game.Click("Join");
        EngineHost.Step();
        PhotonHost.AddRemotePlayer("cat");
        EngineHost.Step();
    }

    // ann's buffered round start reaches this client, and after the load her StartClassicGameRPC;
    // a player sent to the humans has only their own character spawned here
    static void AnnStartsRound(bool human)
    {
        if (human)
            PhotonHost.RemoteRpc("ann", 999, "SendTeam", "human", 1);
        PhotonHost.RemoteRpc("ann", 999, "StartQuickplay");
        Game.Wait(2.4f);
        PhotonHost.RemoteRpc("ann", GameManager.instance.phoView.viewID, "StartClassicGameRPC");
        EngineHost.Step();
    }

    static int Room(string key) { return (int)PhotonNetwork.room.customProperties[key]; }
    static List<SentMessage> Sent(string method) { return PhotonHost.Sent.FindAll(m => m.Method == method); }
    static string Song() { return ZooicideNetworkManager.instance.aud.clip.name; }

    // The text of the active Text named name, or null
    static string Shown(string name) { return Game.Show().Find(l => l.StartsWith(name + ": "))?.Substring(name.Length + 2); }

    static Human MyHuman() { return Array.Find(Object.FindObjectsOfType<Human>(), h => h.phoView.isMine); }

    // The animal this player controls (the master's alphas and dummies are theirs too)
    static Animal MyAnimal() { return Array.Find(Object.FindObjectsOfType<Animal>(), a => a.phoView.isMine && a.playerControlled); }

    // Another player's InstaKill hit reaches this client
    static void Kill(string by, Character c)
    {
        PhotonHost.RemoteRpc(by, c.phoView.viewID, "Explode");
        Game.Wait(0.2f);
    }

    [Fact]
    public void ClassicRoundStartsWithMapItemsAlphasAndTeams()
    {
        CustomLobby(1, false);
        Assert.Equal("human", Team(PhotonNetwork.player));
        Assert.True(StartCustomRound() > 0.9f);
        Assert.Equal(1, Room("inGame"));
        Assert.Equal("MainSong", Song());
        Assert.Contains("menus: Playing", Game.Show());
        // the master's alphas are left to their AI; this player's human is theirs to control
        Animal[] alphas = Object.FindObjectsOfType<Animal>();
        Assert.Equal(3, alphas.Length);
        Assert.All(alphas, a => Assert.True(a.ai.enabled));
        Human me = Assert.Single(Object.FindObjectsOfType<Human>());
        Assert.True(me.phoView.isMine && me.mouse.enabled);
        // one key and at least 32 items at the spawn points; the round starts for all
        Assert.Single(PhotonHost.Sent.FindAll(m => m.Kind == "Instantiate" && m.Method == "Items/Key"));
        Assert.True(PhotonHost.Sent.FindAll(m => m.Kind == "Instantiate" && m.Method.StartsWith("Items/")).Count >= 33);
        Assert.Equal(PhotonTargets.AllBuffered, Assert.Single(Sent("StartClassicGameRPC")).Target);
        Assert.All(Object.FindObjectsOfType<AutomaticDoor>(), d => Assert.True(d.powered));
    }

    [Fact]
    public void BrawlRoundSpawnsEachPlayersAnimalAndOpensTheCages()
    {
        CustomLobby(3, true);
        Assert.Equal(0, (int)PhotonNetwork.player.customProperties["teamNumber"]);
        // numbered past the last of the four dummy points
        PhotonNetwork.player.SetCustomProperties(new Hashtable { { "teamNumber", 6 } });
        StartCustomRound();
        // this player's animal at the spawn of their number, their dummy beside a dummy point
        Animal me = MyAnimal();
        Assert.True(!me.ai.enabled && me.mouseLook.enabled);
        Assert.Equal(AnimalManager.instance.animalSpawnPositions.GetChild(6).position, me.transform.position);
        SentMessage dummy = Assert.Single(PhotonHost.Sent.FindAll(m => m.Kind == "Instantiate" && m.Method.StartsWith("Dummies/")));
        Assert.Contains(AnimalManager.instance.dummySpawnPositions.Cast<Transform>(), p => p.position + new Vector3(0.5f, 0, 0.5f) == (Vector3)dummy.Args[0]);
        // no alphas, no items; doors powered and the cages open at once
        Assert.Empty(PhotonHost.Sent.FindAll(m => m.Kind == "Instantiate" && m.Method.StartsWith("Items/")));
        Assert.Single(Sent("StartAnimalBrawlRPC"));
        Assert.All(Object.FindObjectsOfType<AutomaticDoor>(), d => Assert.True(d.powered));
        Assert.All(MapManager.instance.cageDoors, d => Assert.True(d.open));
        // the animal walks out of its cage; its right fist takes a limb of the dummy
        Game.Key(KeyCode.W, true);
        Game.Wait(3);
        Game.Key(KeyCode.W, false);
        Assert.True(me.body.main.position.z > -16);
        Human practice = Object.FindObjectOfType<Human>();
        me.body.main.position = practice.body.main.position - Vector3.right * 2;
        EngineHost.Step(2);
        Click(0);
        Assert.Contains(0, practice.body.limbHealths);
    }

    // After ten failed searches this client makes a Quickplay room; the others join a team each
    // and the 10 s countdown starts the round, with this player an animal
    static void QuickplayRound()
    {
        Connect(4);
        Game.Click("Quickplay");
        Game.Wait(6);
        foreach (string n in Others)
        {
            PhotonHost.AddRemotePlayer(n);
            EngineHost.Step();
            PlayRemoteTeams();
        }
        Game.Wait(12.5f);
        Assert.Equal("animal", Team(PhotonNetwork.player));
    }

    [Fact]
    public void QuickplayRoundEndsWhenASideLeavesAndSwapsTeams()
    {
        QuickplayRound();
        // this player's animal among the master's three alphas, which keep their AI
        Assert.Equal(4, Object.FindObjectsOfType<Animal>().Length);
        Assert.Equal(MyAnimal(), Assert.Single(Array.FindAll(Object.FindObjectsOfType<Animal>(), a => !a.ai.enabled)));
        string[] humans = Array.ConvertAll(Array.FindAll(PhotonNetwork.playerList, p => Team(p) == "human"), p => p.name);
        Assert.Equal(2, humans.Length);
        // the human players quit: the animals win
        PhotonHost.RemoveRemotePlayer(humans[0]);
        EngineHost.Step();
        Assert.Empty(Sent("EndGame"));
        Assert.Equal(humans[0] + " has quit.", Shown("ConnectionText"));
        PhotonHost.RemoveRemotePlayer(humans[1]);
        EngineHost.Step();
        Assert.Equal("Animals", Assert.Single(Sent("EndGame")).Args[0]);
        Assert.Equal("Animals win!!!", Shown("GameWinText"));
        // both animals are sent to the humans, then one back to even the teams
        Assert.Equal("human", Sent("SendTeam")[0].Args[0]);
        PlayRemoteTeams();
        Game.Wait(7);
        Assert.Equal(1, Room("curHumans"));
        Assert.Equal(1, Room("curAnimals"));
        Assert.NotEqual(Team(PhotonNetwork.playerList[0]), Team(PhotonNetwork.playerList[1]));
        Assert.Equal(0, Room("inGame"));
        Assert.Null(Shown("GameWinText"));
        Assert.Equal("buttons: VoteToStart, Quit", Game.Show()[1]);
        Assert.Equal("LobbySong", Song());
        Assert.Null(Object.FindObjectOfType<Animal>());
    }

    [Fact]
    public void ClassicWinnerIsTheSideLeftStanding()
    {
        CustomLobby(1, false);
        StartCustomRound();
        Animal[] alphas = Object.FindObjectsOfType<Animal>();
        // an alpha dies while animals and animal players remain: the round goes on
        Kill("cat", alphas[0]);
        Assert.Empty(Sent("EndGame"));
        // every player of the animal team only spectates: the humans win
        foreach (PhotonPlayer p in PhotonNetwork.playerList)
            if (!p.isLocal && Team(p) == "animal")
                PhotonHost.SetRemoteProperties(p.name, new Hashtable { { "spectating", "yes" } });
        Kill("cat", alphas[1]);
        Assert.Equal("Humans", Assert.Single(Sent("EndGame")).Args[0]);
        Assert.Equal("Humans win!!!", Shown("GameWinText"));
        Assert.Equal("HumanWinSong", Song());
        // a death after the round's end judges nothing
        Kill("cat", MyHuman());
        Assert.Single(Sent("EndGame"));
        Assert.Equal("HumanWinSong", Song());
        // the next round: the last human and an alpha die at once, both sides are gone: the
        // animals win once, as the humans are counted first; this human loses
        Game.Wait(7);
        StartCustomRound();
        PhotonHost.RemoteRpc("cat", MyHuman().phoView.viewID, "Explode");
        Kill("cat", Object.FindObjectOfType<Animal>());
        Assert.Equal(2, Sent("EndGame").Count);
        Assert.Equal("Animals", Sent("EndGame")[1].Args[0]);
        Assert.Equal("Animals win!!!", Shown("GameWinText"));
        Assert.Equal("HumanLoseSong", Song());
    }

    // no human is spawned here: an alpha's death ends the round for the animals, and this animal
    // player hears the win song though EndGame at once sends them to the humans
    [Fact]
    public void QuickplayWinnerHearsTheWinSong()
    {
        QuickplayRound();
        Kill("ann", Array.Find(Object.FindObjectsOfType<Animal>(), a => a.ai.enabled));
        Assert.Equal("Animals", Assert.Single(Sent("EndGame")).Args[0]);
        Assert.Equal("AnimalWinSong", Song());
    }

    [Fact]
    public void BrawlWinnerIsTheLastAnimalOrNone()
    {
        CustomLobby(1, true);
        StartCustomRound();
        Animal me = MyAnimal();
        Animal hers = PhotonHost.RemoteInstantiate("ann", "Animals/Kangaroo", new Vector3(43, 1, -20), Quaternion.identity).GetComponent<Animal>();
        PhotonHost.RemoteRpc("ann", hers.phoView.viewID, "RPCControlAnimal", PhotonHost.Remote("ann"));
        Assert.Empty(Sent("EndGame"));
        // one animal left: its player wins, this player loses; the last death after the end
        // changes nothing
        Kill("ann", me);
        Assert.Equal("ann", Assert.Single(Sent("EndGame")).Args[0]);
        Assert.Equal("ann wins!!!", Shown("GameWinText"));
        Assert.Equal("AnimalLoseSong", Song());
        Kill("cat", hers);
        Assert.Single(Sent("EndGame"));
        // back in the custom lobby, with the master's controls
        Game.Wait(7);
        Assert.Contains("menus: AnimalBrawlLobby, CustomLobby", Game.Show());
        Assert.Equal("bob", Shown("Brawler1"));
        Assert.True(Game.Find<UnityEngine.UI.Button>("StartGame").isActiveAndEnabled);
        Assert.Equal(0, Room("inGame"));
        // the next round: the others leave, the last player in the room wins; a death after that
        // changes nothing
        StartCustomRound();
        foreach (string n in Others)
        {
            PhotonHost.RemoveRemotePlayer(n);
            EngineHost.Step();
        }
        Assert.Equal("bob", Sent("EndGame")[1].Args[0]);
        MyAnimal().phoView.RPC("Explode", PhotonTargets.All);
        Game.Wait(0.2f);
        Assert.Equal(2, Sent("EndGame").Count);
        // ann back, with no animal spawned here: no winner when the only animal dies; her leaving
        // then changes nothing
        Game.Wait(7);
        PhotonHost.AddRemotePlayer("ann");
        EngineHost.Step();
        PlayRemoteTeams();
        StartCustomRound();
        Kill("ann", MyAnimal());
        Assert.Equal("No winner", Sent("EndGame")[2].Args[0]);
        PhotonHost.RemoveRemotePlayer("ann");
        EngineHost.Step();
        Assert.Equal(3, Sent("EndGame").Count);
    }

    [Fact]
    public void InGameMenuPausesResumesQuitsAndRestarts()
    {
        JoinAnnsRoom(0);
        AnnStartsRound(true);
        Assert.NotNull(MyHuman());
        Press(KeyCode.Escape);
        Assert.Contains("menus: PauseMenu", Game.Show());
        Assert.True(Player1Input.instance.lockInput && Cursor.visible && Cursor.lockState == CursorLockMode.None);
        Game.Click("Resume");
        EngineHost.Step();
        Assert.Contains("menus: Playing", Game.Show());
        Assert.False(Player1Input.instance.lockInput || Cursor.visible);
        Press(KeyCode.Escape);
        Game.Click("Quit");
        Assert.True(EngineHost.QuitRequested);
        // Restart: fade, leave the room, team cleared, sky reset (no storm), the menu scene
        SkyboxCycleManager sky = ZooicideNetworkManager.instance.skyBox;
        sky.storm.SetActive(true);
        Game.Click("Restart");
        Game.Wait(2.1f);
        Assert.False(PhotonNetwork.inRoom);
        Assert.Null(PhotonNetwork.player.customProperties["team"]);
        Assert.False(sky.storm.activeSelf || sky.stopAtNight);
        Assert.InRange(sky.CycleProgress, 50f, 50.1f);
        Assert.Null(Object.FindObjectOfType<Human>());
        Assert.Equal("menus: Title", Game.Show()[0]);
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void GasStartsAtFiveSecondsAndCagesOpenAtFifteen()
    {
        JoinAnnsRoom(0);
        AnnStartsRound(true);
        GasController vent = MapManager.instance.gasVents[0];
        Door cage = MapManager.instance.cageDoors[0];
        Game.Wait(4.9f);
        Assert.False(vent.GetComponent<AudioSource>().isPlaying);
        Game.Wait(0.2f);
        Assert.True(vent.GetComponent<AudioSource>().isPlaying && vent.GetComponent<ParticleSystem>().isPlaying);
        Game.Wait(9.8f);
        Assert.False(cage.open);
        Game.Wait(0.2f);
        Assert.All(MapManager.instance.cageDoors, d => Assert.True(d.open));
        Assert.True(vent == null);

        // a spectator gets no gas, but the cages open for them too
        JoinAnnsRoom(1);
        AnnStartsRound(false);
        Game.Wait(5.2f);
        Assert.All(MapManager.instance.gasVents, v => Assert.False(v.GetComponent<AudioSource>().isPlaying));
        Game.Wait(10);
        Assert.All(MapManager.instance.cageDoors, d => Assert.True(d.open));
    }

    [Fact]
    public void LateJoinerSpectatesPlayersByTheirViewAnchors()
    {
        JoinAnnsRoom(1);
        Assert.Equal("yes", PhotonNetwork.player.customProperties["spectating"]);
        // the buffered round start, then the master's AI alpha and cat's human
        PhotonHost.RemoteRpc("ann", 999, "StartQuickplay");
        Game.Wait(2.4f);
        GameObject alpha = PhotonHost.RemoteInstantiate("ann", "Animals/Gorilla", new Vector3(60, 1, 0), Quaternion.identity);
        GameObject human = PhotonHost.RemoteInstantiate("cat", "Humans/Human", new Vector3(-40, 1, 0), Quaternion.identity);
        EngineHost.Step();
        SpectateCam cam = Object.FindObjectOfType<SpectateCam>();
        Assert.Null(MyHuman());
        Assert.Equal("Spectating", cam.playerText.text);
        Assert.Equal("Press jump to switch a wild animal", cam.debugText.text);
        // jump flies to the next player's view anchor and names who is watched
        Press(KeyCode.Space);
        Game.Wait(1);
        Assert.Equal(alpha.GetComponentInChildren<SyncCameraRot>().whereToChild, cam.transform.parent);
        Assert.Equal("Spectating a wild animal", cam.playerText.text);
        Press(KeyCode.Space);
        Game.Wait(1);
        Transform anchor = human.GetComponentInChildren<SyncCameraRot>().whereToChild;
        Assert.Equal(anchor, cam.transform.parent);
        Assert.Equal("Spectating cat", cam.playerText.text);
        human.transform.position += Vector3.forward * 5;
        EngineHost.Step();
        Assert.Equal(anchor.position, cam.transform.position);
        // the start button opens and closes the pause menu here too
        Press(KeyCode.Escape);
        Assert.Contains("menus: PauseMenu", Game.Show());
        Press(KeyCode.Escape);
        Assert.Contains("menus: Playing", Game.Show());
        // after the last player, back to the world view
        Press(KeyCode.Space);
        Game.Wait(1);
        Assert.Null(cam.transform.parent);
        Assert.Equal("Spectating", cam.playerText.text);
        // the round ends: the label is cleared
        PhotonHost.RemoteRpc("ann", GameManager.instance.phoView.viewID, "EndGame", "Humans");
        EngineHost.Step();
        Assert.False(cam.canvas.gameObject.activeSelf);
        Assert.Equal("Humans win!!!", Shown("GameWinText"));
    }
}
