/*
 * Exercises matchmaking and the lobby menus against a simulated network in which only the local
 * player is real. Other clients exist only as PhotonHost remote players. The helpers act their
 * moves: Join adds a player and answers the master's SendTeam, SetTeam changes a team, and Vote
 * sends a ready vote. After each remote action, EngineHost.Step runs a frame so the local client
 * handles it before the next assertion. LastSent searches PhotonHost.Sent, the log of outgoing
 * messages, so a test can check what the local client sent and to whom. Until runs frames until a
 * condition holds.
 */
using System;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Arena;

// Matchmaking and lobbies. The network manager's view is 999; other clients' parts are
// played with PhotonHost: each takes the team the master sends it and sends the RPCs its client would.
public class LobbyTests
{
    static void Until(Func<bool> done, float seconds = 20)
    {
        // Each step counts as 0.02 s, so the default 20 s allows 1000 steps. If the condition is
        // still false after that, the test fails with "timed out".
        for (int i = 0; !done(); i++)
        {
            Assert.True(i < seconds / 0.02f, "timed out");
            EngineHost.Step();
        }
    }

    static string Text(string name) { return Game.Find<Text>(name).text; }
    static bool Active(string name) { return Game.Find<Transform>(name).gameObject.activeInHierarchy; }
    static object Room(string key) { return PhotonNetwork.room.customProperties[key]; }

    static SentMessage LastSent(string method, string to = null)
    {
        // Returns the most recent match, or null when nothing matches, which the NotNull asserts
        // rely on. Because && binds tighter than ||, a null `to` matches any recipient, and
        // otherwise the message must be addressed to that player.
        return PhotonHost.Sent.LastOrDefault(s => s.Method == method && (to == null || s.Player != null && s.Player.name == to));
    }

    // Another client joins the local master's room: it takes the team sent to it and sends what
    // SendTeam sends on its client (UpdateQuickplayLobby, UpdateAnimalBrawlLobby or ReceiveTeamSwitch).
    static string Join(string name, string update)
    {
        PhotonHost.AddRemotePlayer(name);
        // This step lets the master react to the join and send SendTeam to the newcomer. Without
        // it, LastSent finds nothing and m.Args throws.
        EngineHost.Step();
        SentMessage m = LastSent("SendTeam", name);
        // Args[0] is the team name and Args[1] its number. Copying them into the player's
        // properties is what that client would do on receiving them.
        PhotonHost.SetRemoteProperties(name, new Hashtable { { "team", m.Args[0] }, { "teamNumber", m.Args[1] } });
        // The update RPC to the manager's view makes the local lobby redraw its slots from the new
        // properties.
        PhotonHost.RemoteRpc(name, 999, update);
        EngineHost.Step();
        return (string)m.Args[0];
    }

    static string SetTeam(string name, string team, string update)
    {
        // Only "team" is replaced, so teamNumber keeps whatever Join set.
        PhotonHost.SetRemoteProperties(name, new Hashtable { { "team", team } });
        PhotonHost.RemoteRpc(name, 999, update);
        EngineHost.Step();
        return team;
    }

    // The lobby slot (Human2, Animal1...) that shows the name
    static string Slot(string name)
    {
        // Slots are checked index by index, Human before Animal, so the first match wins. Null
        // means the name is shown in no slot.
        for (int i = 1; i <= 8; i++)
        {
            foreach (string side in new[] { "Human", "Animal" })
            {
                if (Text(side + i) == name)
                {
                    return side + i;
                }
            }
        }
        return null;
    }

    static void Vote(string name)
    {
        // The vote carries the voter's own player object, as its client would send it.
        PhotonHost.RemoteRpc(name, 999, "TellOthersReady", PhotonHost.Remote(name));
        EngineHost.Step();
    }

    static void CreateQuickplay(int seed)
    {
        Connect(seed);
        Game.Click("Quickplay");
        // With no open room, the search retries and then creates a room, so this waits for either
        // outcome.
        Until(() => PhotonNetwork.inRoom);
    }

    [Fact]
    public void Quickplay_CreatesARoomAfterTenFailedTries_FillsTheLobby_CountsDownAndStartsTheRound()
    {
        CreateQuickplay(1);
        // Nine retries are logged before the local client creates the room and becomes its master.
        Assert.Equal(9, EngineHost.Log.Count(l => l == "Searching again"));
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.Equal("Quickplay", PhotonNetwork.lobby.Name);
        // The master's own side decides which column holds its name and the first Searching
        // placeholder.
        string mine = Team(PhotonNetwork.player) == "human" ? "Human" : "Animal";
        Assert.Equal("bob", Text(mine + "1"));
        Assert.Equal("Searching...", Text(mine + "2"));

        Join("ann", "UpdateQuickplayLobby");
        Join("cat", "UpdateQuickplayLobby");
        // Three players leave the countdown blank, and the fourth starts it at 9.
        Assert.Equal("", Text("Countdown"));
        Join("dan", "UpdateQuickplayLobby");
        Assert.Equal("9", Text("Countdown"));
        // Sides are assigned by the master, so only the set of names in the first two slots of
        // each side is compared, in sorted order.
        Assert.Equal(new[] { "bob", "ann", "cat", "dan" }.OrderBy(n => n), new[] { "Human1", "Human2", "Animal1", "Animal2" }.Select(Text).OrderBy(n => n));
        Assert.Equal("Searching...", Text("Human3"));

        Game.Click("VoteToStart");
        Assert.Equal("Voted!", Text("VoteToStartText"));
        Assert.False(Game.Find<Button>("VoteToStart").interactable);
        Vote("ann");
        Vote("cat");
        Vote("dan");
        // Once all four have voted, no buttons line lists Quit.
        Assert.DoesNotContain(Game.Show(), l => l.StartsWith("buttons:") && l.Contains("Quit"));

        Until(() => SceneManager.GetActiveScene().name == "MapModeling 1");
        // The start is buffered via the server so later joiners also receive it, and the room is
        // marked inGame 1.
        Assert.Equal(PhotonTargets.AllBufferedViaServer, LastSent("StartQuickplay").Target);
        Assert.Equal(1, Room("inGame"));
    }

    [Fact]
    public void AnimalBrawl_EveryPlayerIsAnAnimal_CountsDownAtFourAndStartsTheBrawl()
    {
        Connect(1);
        Game.Click("AnimalBrawl");
        Until(() => PhotonNetwork.inRoom);
        Assert.Equal("AnimalBrawl", PhotonNetwork.lobby.Name);
        Assert.Equal("animal", Team(PhotonNetwork.player));
        // Join returns the team the master sent, which in AnimalBrawl is animal for every joiner.
        Assert.Equal("animal", Join("ann", "UpdateAnimalBrawlLobby"));
        Assert.Equal("animal", Join("cat", "UpdateAnimalBrawlLobby"));
        Assert.Equal("", Text("Countdown"));
        Assert.Equal("animal", Join("dan", "UpdateAnimalBrawlLobby"));
        Assert.Equal("9", Text("Countdown"));
        // Brawler slots fill in join order, and the fifth still shows Searching.
        Assert.Equal(new[] { "bob", "ann", "cat", "dan", "Searching..." }, new[] { 1, 2, 3, 4, 5 }.Select(i => Text("Brawler" + i)));
        Game.Click("VoteToStart");
        Assert.Equal("Voted!", Game.Find<Button>("VoteToStart").GetComponentInChildren<Text>().text);

        Until(() => SceneManager.GetActiveScene().name == "MapModeling 1");
        Assert.NotNull(LastSent("StartAnimalBrawl"));
    }

    [Fact]
    public void CustomGames_ListShowsOpenRooms_AndAPublicOneIsJoinedAtOnce()
    {
        Connect(1);
        // Of the two rooms, only the public one appears in the list, as the Single check on
        // RoomName confirms.
        Game.RemoteRoom("zed", "Zoo Party", "Public", new Hashtable { { "mode", "Brawl" } });
        Game.RemoteRoom("yan", "Secret", "Private", new Hashtable { { "p", "pw" } });
        Game.Click("GameList");
        Game.Wait(0.1f);
        // "1/8" counts only the room's host.
        Assert.Equal(new[] { "Zoo Party", "Brawl", "1/8", MainScene.MapName }, new[] { "RoomName", "RoomMode", "RoomPlayers", "RoomMap" }.Select(Text));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Text>(), t => t.name == "RoomName");

        Game.Click("Join");
        Game.Wait(0.1f);
        Assert.StartsWith("Zoo Party", PhotonNetwork.room.name);
        Assert.Equal("Zoo Party", Text("LobbyName"));
        Assert.Equal("Brawl", Text("LobbyMode"));
        // A Brawl-mode room opens the brawl panel under the custom lobby. StartGame stays hidden
        // because the local client is not master.
        Assert.Equal("menus: AnimalBrawlLobby, CustomLobby", Game.Show()[0]);
        Assert.False(Active("StartGame"));
    }

    [Fact]
    public void CustomLobby_MasterKicksSwitchesTeamsAndMode_ControlsTeams_AndStartsIn3Seconds()
    {
        Connect(1);
        Game.Click("CustomGame");
        Game.Click("CreateGame");
        Game.Wait(0.1f);
        Assert.StartsWith("Unnamed Game", PhotonNetwork.room.name);
        Assert.Equal("Public", PhotonNetwork.lobby.Name);
        // A new custom room starts with Classic mode, the main map, an empty password p and inGame
        // 0.
        Assert.Equal(new object[] { "Classic", MainScene.MapName, "", 0 }, new[] { "mode", "map", "p", "inGame" }.Select(Room));
        Assert.Equal("Unnamed Game", Text("LobbyName"));

        string ann = Join("ann", "ReceiveTeamSwitch");
        string other = ann == "human" ? "animal" : "human";
        Game.Click("Switch" + Slot("ann"));
        // The master's Switch button sends ann the opposite team with number -1. The test then
        // acts her client accepting it.
        Assert.Equal(new object[] { other, -1 }, LastSent("SendTeam", "ann").Args);
        SetTeam("ann", other, "ReceiveTeamSwitch");
        Assert.StartsWith(other == "human" ? "Human" : "Animal", Slot("ann"));
        Game.Click("Kick" + Slot("ann"));
        Assert.NotNull(LastSent("Kick", "ann"));

        Game.Toggle("AllowTeamSwitch", false);
        // Turning off AllowTeamSwitch broadcasts ImInControl true, but the master's own SwitchTeam
        // still works.
        Assert.Equal(new object[] { true }, LastSent("ImInControl").Args);
        string mine = Team(PhotonNetwork.player);
        Game.Click("SwitchTeam");
        Assert.NotEqual(mine, Team(PhotonNetwork.player));
        Assert.StartsWith(mine == "human" ? "Animal" : "Human", Slot("bob"));

        Game.Click("SwitchMode");
        Assert.Equal("Brawl", Room("mode"));
        Assert.Equal("menus: AnimalBrawlLobby, CustomLobby", Game.Show()[0]);
        // Switching to Brawl makes the master an animal and lists brawlers in join order, with a
        // kick button on the second.
        Assert.Equal("animal", Team(PhotonNetwork.player));
        SetTeam("ann", "animal", "ReceiveTeamSwitch");
        Assert.Equal(new[] { "bob", "ann" }, new[] { Text("Brawler1"), Text("Brawler2") });
        Assert.True(Active("KickBrawler2"));
        Game.Wait(1);
        Game.Click("SwitchMode");
        Assert.Equal("Classic", Room("mode"));
        // Switching back to Classic sends ann human, while the master keeps its animal side.
        Assert.Equal("human", LastSent("SendTeam", "ann").Args[0]);
        SetTeam("ann", "human", "ReceiveTeamSwitch");
        Assert.Equal(new[] { "bob", "ann" }, new[] { Text("Animal1"), Text("Human1") });

        Game.Wait(1);
        Game.Click("StartGame");
        // A custom start counts down from "2" and hides SwitchMode, so the scene load is given
        // only 6 s.
        Assert.Equal("2", Text("Countdown"));
        Assert.False(Active("SwitchMode"));
        Until(() => SceneManager.GetActiveScene().name == "MapModeling 1", 6);
        Assert.NotNull(LastSent("StartQuickplay"));
    }

    [Fact]
    public void CustomLobby_PlayersSwitchTeamOnlyWhenAllowed_AndTheNewMasterGetsTheControls()
    {
        Connect(1);
        Game.RemoteRoom("zed", "Zed", "Public", null);
        Game.Click("GameList");
        Game.Wait(0.1f);
        Game.Click("Join");
        Game.Wait(0.1f);
        PhotonHost.SetRemoteProperties("zed", new Hashtable { { "team", "animal" }, { "teamNumber", 0 } });
        PhotonHost.RemoteRpc("zed", 999, "SendTeam", "human", 1);
        EngineHost.Step();
        // The reply to the host's SendTeam is a ReceiveTeamSwitch addressed to it, and a
        // non-master gets no SwitchMode.
        Assert.Equal("zed", LastSent("ReceiveTeamSwitch").Player.name);
        Assert.False(Active("SwitchMode"));
        PhotonHost.RemoteRpc("zed", 999, "ImInControl", true);
        EngineHost.Step();
        // ImInControl true disables the non-master's SwitchTeam, and false enables it again.
        // Switching then sends a second ReceiveTeamSwitch.
        Assert.False(Game.Find<Button>("SwitchTeam").interactable);
        PhotonHost.RemoteRpc("zed", 999, "ImInControl", false);
        EngineHost.Step();
        Game.Click("SwitchTeam");
        Assert.Equal("animal", Team(PhotonNetwork.player));
        Assert.Equal(2, PhotonHost.Sent.Count(s => s.Method == "ReceiveTeamSwitch"));

        PhotonHost.RemoveRemotePlayer("zed");
        EngineHost.Step();
        // When the host leaves, the local client becomes master and gets the room controls, and
        // curHumans reads 0.
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.True(Active("SwitchMode") && Active("StartGame") && Active("AllowTeamSwitch"));
        Assert.Equal(0, Room("curHumans"));
        Assert.Equal("human", Join("ann", "ReceiveTeamSwitch"));
        // A player joining the new master is sent human with team number 2 and gets a kick button.
        Assert.Equal(2, LastSent("SendTeam", "ann").Args[1]);
        Assert.True(Active("Kick" + Slot("ann")));
    }

    [Fact]
    public void Quickplay_CountdownRestartsForEachJoiner_AndStopsBelowFourPlayers_EvenInItsLastSeconds()
    {
        CreateQuickplay(1);
        Join("ann", "UpdateQuickplayLobby");
        Join("cat", "UpdateQuickplayLobby");
        Assert.True(Active("WaitingText"));
        Join("dan", "UpdateQuickplayLobby");
        // WaitingText shows below four players and hides once the fourth joins.
        Assert.False(Active("WaitingText"));
        Game.Wait(2);
        Assert.Equal("7", Text("Countdown"));
        Join("eve", "UpdateQuickplayLobby");
        // Two seconds take the countdown from 9 to 7, and a fifth joiner restarts it at 9.
        Assert.Equal("9", Text("Countdown"));
        PhotonHost.RemoveRemotePlayer("eve");
        Game.Wait(7.2f);
        // A leaver who keeps four in the room does not stop the countdown, and Quit stays hidden
        // in its last seconds.
        Assert.Equal("2", Text("Countdown"));
        Assert.False(Active("Quit"));

        PhotonHost.RemoveRemotePlayer("dan");
        EngineHost.Step();
        Assert.Equal(3, (int)Room("curHumans") + (int)Room("curAnimals"));
        // At three players the countdown clears even at "2", stays blank and brings Quit back.
        Assert.Equal("", Text("Countdown"));
        Assert.True(Active("WaitingText"));
        Game.Wait(1);
        Assert.Equal("", Text("Countdown"));
        Assert.True(Active("Quit"));
        // all three vote: the locked countdown starts again from ten
        Game.Click("VoteToStart");
        Vote("ann");
        Vote("cat");
        Assert.Equal("9", Text("Countdown"));
    }

    [Fact]
    public void Quickplay_AllVotesLockTheCountdown_UntilASideIsLeftEmpty()
    {
        CreateQuickplay(1);
        Game.Click("VoteToStart");
        Join("ann", "UpdateQuickplayLobby");
        // The local vote comes before anyone joins. With one player the countdown stays blank, and
        // once both have voted it starts at 9.
        Assert.Equal("", Text("Countdown"));
        Vote("ann");
        Assert.Equal("9", Text("Countdown"));
        Assert.False(Active("Quit"));
        Game.Wait(2);
        string cat = Join("cat", "UpdateQuickplayLobby");
        // A joiner after the lock does not restart the count, which reads 7 after two seconds.
        Assert.Equal("7", Text("Countdown"));

        string mine = Team(PhotonNetwork.player);
        PhotonHost.RemoveRemotePlayer("ann");
        // Removing ann, and cat as well if cat is on the other side, always empties the side
        // opposite the local player.
        if (cat != mine)
        {
            PhotonHost.RemoveRemotePlayer("cat");
        }
        EngineHost.Step();
        Assert.Equal(0, Room(mine == "human" ? "curAnimals" : "curHumans"));
        Assert.Equal("", Text("Countdown"));
        // the lock goes with it: Quit is back and the next player does not resume the countdown
        Assert.True(Active("Quit"));
        Join("eve", "UpdateQuickplayLobby");
        Assert.Equal("", Text("Countdown"));
    }

    [Fact]
    public void Quickplay_JoinsAWaitingRoomAtOnce()
    {
        Connect(1);
        Game.RemoteRoom("zed", "Game", "Quickplay", null);
        Game.Click("Quickplay");
        Game.Wait(0.1f);
        // A waiting Quickplay room is joined on the first try, without becoming master.
        Assert.True(PhotonNetwork.inRoom && !PhotonNetwork.isMasterClient);
        Assert.True(Active("SearchingText"));
        PhotonHost.RemoteRpc("zed", 999, "SendTeam", "animal", 1);
        EngineHost.Step();
        Assert.Equal("bob", Text("Animal1"));
        // SearchingText shows until the host sends a team, and joining this way leaves
        // "spectating" unset.
        Assert.False(Active("SearchingText"));
        Assert.Null(PhotonNetwork.player.customProperties["spectating"]);
    }

    [Fact]
    public void Quickplay_ARoomInPlayIsJoinedOnlyAfterFiveTries_AsASpectator()
    {
        Connect(1);
        Game.RemoteRoom("zed", "Game", "Quickplay", new Hashtable { { "inGame", 1 } });
        Game.Click("Quickplay");
        Until(() => PhotonNetwork.inRoom);
        // A room already in play is joined only after five retries, as a spectator.
        Assert.Equal(5, EngineHost.Log.Count(l => l == "Searching again"));
        Assert.Equal("yes", PhotonNetwork.player.customProperties["spectating"]);

        PhotonHost.RemoteRpc("zed", 999, "StartQuickplay");
        Until(() => UnityEngine.Object.FindObjectOfType<SpectateCam>() != null, 4);
        // When the round starts, a SpectateCam appears within 4 s and no Instantiate message is
        // sent, so no player object is spawned.
        Assert.DoesNotContain(PhotonHost.Sent, s => s.Kind == "Instantiate");
    }

    [Fact]
    public void PrivateGame_JoinsOnlyWithTheRightPassword()
    {
        Connect(1);
        Game.RemoteRoom("yan", "Secret", "Private", new Hashtable { { "p", "pw" } });
        Game.Click("GameList");
        // Private rooms are listed under the Private tab, and the password panel appears only
        // after Join.
        Game.Click("Private");
        Game.Wait(0.1f);
        Assert.Equal("Secret", Text("RoomName"));
        Assert.False(Active("PasswordPanel"));
        Game.Click("Join");
        Game.Type("RoomPassword", "nope");
        Game.Click("JoinPrivate");
        Game.Wait(0.1f);
        // A wrong password leaves the client outside any room. The right one joins the room, whose
        // lobby is "Private".
        Assert.False(PhotonNetwork.inRoom);
        Game.Type("RoomPassword", "pw");
        Game.Click("JoinPrivate");
        Game.Wait(0.1f);
        Assert.StartsWith("Secret", PhotonNetwork.room.name);
        Assert.Equal("Private", PhotonNetwork.lobby.Name);
    }
}
