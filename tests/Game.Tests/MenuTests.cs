using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Arena;

// Menus and connection, driven as the example drives them.
public class MenuTests
{
    static bool Shows(string line) { return Game.Show().Contains(line); }
    static string Text(string name) { return Game.Find<Text>(name).text; }
    static GameObject Selected() { return Game.Find<EventSystem>("EventSystem").currentSelectedGameObject; }

    // Play, then Start alone in a brawl custom game
    static void StartBrawl()
    {
        Game.Click("Play");
        Game.Wait(1);
        Game.Click("CustomGame");
        Game.Click("NextMode");
        Game.Click("CreateGame");
        Game.Wait(0.1f);
        Game.Click("StartGame");
    }

    [Fact]
    public void Connect_NameAndPlay_ShowsConnectingThenPlayersOnline()
    {
        Game.Start();
        Game.Type("NameInput", "bob");
        Game.Click("Play");
        Assert.True(Shows("menus: MainMenu"));
        Assert.StartsWith("Connecting", Text("PlayerCount"));
        Assert.Equal("buttons: Settings, Controls, Restart, Quit", Game.Show()[1]);
        Game.Wait(1);
        Assert.True(PhotonNetwork.connected);
        Assert.Equal("bob", PhotonNetwork.player.name);
        Assert.True(Shows("PlayerCount: 1 Players Online"));
        Assert.True(Shows("buttons: Quickplay, AnimalBrawl, CustomGame, GameList, Settings, Controls, Restart, Quit"));
    }

    // An empty name connects as "player"; a failed connect shows its text for 5 s and the title
    // comes back to try again; a drop in the menus is a lost connection, in a round a disconnect.
    [Fact]
    public void Connect_EmptyNameFailedConnectAndDrops()
    {
        Game.Start();
        Game.Run("net fail");
        Game.Click("Play");
        Game.Wait(0.1f);
        Assert.False(PhotonNetwork.connected);
        Assert.Equal("player", PhotonNetwork.player.name);
        Assert.True(Shows("DebugText: Could not connect to server."));
        Assert.True(Shows("menus: Title"));
        Game.Wait(4.8f);
        Assert.True(Shows("DebugText: Could not connect to server."));
        Game.Wait(0.2f);
        Assert.Equal("", Text("DebugText"));

        Game.Click("Play");
        Game.Wait(1);
        Assert.True(Shows("PlayerCount: 1 Players Online"));
        Game.Run("net drop");
        Assert.False(PhotonNetwork.connected);
        Assert.True(Shows("DebugText: Could not connect to server."));
        Assert.True(Shows("menus: Title"));

        // alone in a brawl custom game, the round starts; then the connection drops
        StartBrawl();
        Game.Wait(6);
        Assert.True(GameManager.instance);
        Game.Run("net drop");
        Assert.True(Shows("DebugText: You have disconnected."));
        Assert.True(Shows("menus: Title"));
    }

    [Fact]
    public void MenuScreens_ClickThrough()
    {
        Connect(1);
        Game.Hover("Quickplay");
        Assert.Equal("Humans against animals.\nThe last side standing wins.", Text("HelpText"));
        Game.Hover("AnimalBrawl");
        Assert.Equal("Every animal for itself.", Text("HelpText"));

        Game.Click("CustomGame");
        Assert.Equal("menus: CreateGameMenu", Game.Show()[0]);
        Game.Click("MorePlayers");
        Assert.Equal("8", Text("MaxPlayers"));
        for (int i = 0; i < 7; i++)
        {
            Game.Click("FewerPlayers");
        }
        Assert.Equal("2", Text("MaxPlayers"));
        Game.Click("Back");

        Game.Click("Settings");
        Assert.Equal("menus: SettingsMenu", Game.Show()[0]);
        Game.Slide("MasterVolume", 55.7f);
        Assert.Equal("55%", Text("MasterVolumePercent"));
        Game.Click("Back");

        Game.Click("Controls");
        Game.Click("JumpControl");
        Assert.Equal("-", Text("JumpControlKey"));
        Game.Toggle("GamepadMode", true);
        Assert.Equal("JumpControl", Selected().name);
        Game.Click("Back");
        Assert.Equal("menus: MainMenu", Game.Show()[0]);
        Assert.Equal("Quickplay", Selected().name);
    }

    // Activate and Deactivate show a lobby panel under the custom lobby; Restart destroys
    // everything and loads Main afresh; Quit quits.
    [Fact]
    public void MenuScreens_LobbyPanelsRestartAndQuit()
    {
        Connect(1);
        Game.Click("CustomGame");
        Game.Click("CreateGame");
        Game.Wait(0.1f);
        Assert.True(Shows("menus: QuickplayLobby, CustomLobby"));
        Game.Click("SwitchMode");
        Game.Wait(0.1f);
        Assert.True(Shows("menus: AnimalBrawlLobby, CustomLobby"));

        Game.Click("Quit");
        Game.Wait(1);
        MenuController before = MenuController.instance;
        Game.Click("Restart");
        Game.Wait(0.1f);
        Assert.False(before);
        Assert.True(MenuController.instance);
        Assert.True(Shows("menus: Title"));
        Assert.Single(Object.FindObjectsOfType<ZooicideNetworkManager>());
        Game.Click("Quit");
        Assert.True(EngineHost.QuitRequested);
    }

    // The splash fades in on start, then loads the menu scene; the menu fader fades in and out
    // as a round starts. A splash of two seconds takes two, whichever way it fades.
    [Fact]
    public void ImageFade_OnStartAndAtRoundStart()
    {
        foreach (bool fadingOut in new[] { false, true })
        {
            Game.Start();
            Image splash = Game.Find<Image>("Splash");
            splash.GetComponent<ImageFade>().fadeTime = 2;
            splash.GetComponent<ImageFade>().fadingOut = fadingOut;
            Game.Wait(1);
            Assert.InRange(splash.color.a, 0.4f, 0.6f);
            Game.Wait(1.1f);
            Assert.False(splash);
            Assert.Contains("Loading...", EngineHost.Log);
        }

        Image fader = Game.Find<Image>("Fader");
        StartBrawl();
        Game.Wait(3.1f);
        Assert.Equal(0, fader.color.a, 1);
        Game.Wait(1);
        Assert.Equal(1, fader.color.a, 1);
        Game.Wait(2);
        Assert.Equal(0, fader.color.a, 1);
        Assert.True(GameManager.instance);
    }

    [Fact]
    public void LeaveLobby_QuitTheRoom()
    {
        Connect(1);
        Game.RemoteRoom("alice", "Game", "Quickplay", null);
        Game.Click("Quickplay");
        Game.Wait(0.1f);
        PhotonHost.RemoteRpc("alice", 999, "SendTeam", "human", 1);
        Game.Wait(0.1f);
        Assert.True(Shows("Human1: bob"));

        Game.Click("Quit");
        Game.Wait(1);
        Assert.False(PhotonNetwork.inRoom);
        Assert.Equal("menus: MainMenu", Game.Show()[0]);
        Assert.Equal("", Text("Human1"));
        Assert.Equal("", Text("Animal1"));
        ZooicideNetworkManager net = ZooicideNetworkManager.instance;
        Assert.Same(net.lobbySong, net.aud.clip);
        Assert.True(net.aud.isPlaying);
        Assert.InRange(net.aud.time, 0f, 1.1f);
    }

    // A kicked player leaves with a notice for 5 s; quitting while still searching stops the
    // search, so no room is made when the tries run out.
    [Fact]
    public void LeaveLobby_KickedOrQuitWhileSearching()
    {
        Connect(1);
        Game.RemoteRoom("alice", "Game", "Quickplay", null);
        Game.Click("Quickplay");
        Game.Wait(0.1f);
        PhotonHost.RemoteRpc("alice", 999, "Kick");
        Game.Wait(1);
        Assert.False(PhotonNetwork.inRoom);
        Assert.True(Shows("DebugText: You have been kicked."));
        Assert.Equal("menus: MainMenu", Game.Show()[0]);
        Game.Wait(4.5f);
        Assert.Equal("", Text("DebugText"));

        PhotonHost.RemoveRemotePlayer("alice");
        Game.Click("Quickplay");
        Game.Wait(1);
        Assert.True(Shows("SearchingText: Searching for a game..."));
        Game.Click("Quit");
        Game.Wait(6);
        Assert.False(PhotonNetwork.inRoom);
        Assert.Equal("menus: MainMenu", Game.Show()[0]);
        Assert.DoesNotContain(Game.Show(), l => l.StartsWith("SearchingText"));
    }
}
