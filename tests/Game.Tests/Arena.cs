using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The quick way into a round for the character tests: a player connected by the menu, master of a
// classic custom room (lobby "Public"), on the map "MapModeling 1" with nothing spawned yet.
public static class Arena
{
    // The main menu of a connected player named bob
    public static void Connect(int seed)
    {
        Game.Start();
        EngineHost.SeedRandom(seed);
        Game.Type("NameInput", "bob");
        Game.Click("Play");
        Game.Wait(1);
    }

    public static void Press(KeyCode k) { Game.Key(k, true); Game.Key(k, false); }
    public static void Click(int button) { Game.Mouse(button, true); Game.Mouse(button, false); }
    public static void NoExceptions() { Assert.DoesNotContain(EngineHost.Log, l => l.Contains("Exception:")); }
    public static string Team(PhotonPlayer p) { return (string)p.customProperties["team"]; }

    // Loads the map for a player of team "human" or "animal"
    public static void Map(string team)
    {
        Connect(0);
        Game.Wait(0.2f);
        RoomOptions options = new RoomOptions { MaxPlayers = 8 };
        options.CustomRoomProperties = new Hashtable { { "mode", "Classic" }, { "map", MainScene.MapName }, { "p", "" }, { "inGame", 0 }, { "curHumans", 0 }, { "curAnimals", 0 } };
        PhotonNetwork.CreateRoom("Arena" + System.Guid.NewGuid(), options, new TypedLobby("Public", LobbyType.Default));
        EngineHost.Step(2);
        PhotonNetwork.player.SetCustomProperties(new Hashtable { { "team", team } });
        SceneManager.LoadScene("MapModeling 1");
        EngineHost.Step(2);
    }

    // The map with this player's human spawned by HumanManager and standing on the ground
    public static Human Human()
    {
        Map("human");
        HumanManager.instance.SpawnHuman();
        EngineHost.Run(0.5f);
        return Object.FindObjectOfType<Human>();
    }

    // Moves the human's body to stand at a spot on the ground
    public static void Put(Human h, float x, float z)
    {
        h.body.main.position = new Vector3(x, 1.3f, z);
        EngineHost.Step(2);
    }

    // A character of a prefab ("Humans/Human", "Animals/Gorilla", ...) standing at a spot, of the
    // prefab's own team: spawned by this client and left to itself
    public static T Target<T>(string prefab, Vector3 at) where T : Character
    {
        T t = PhotonNetwork.Instantiate(prefab, at, Quaternion.identity, 0).GetComponent<T>();
        EngineHost.Run(0.3f);
        return t;
    }

    // An item of Items/ put down by this client on the ground in front of the human, in its reach
    public static T Item<T>(string name, Human near) where T : Item
    {
        Vector3 at = near.body.main.position;
        GameObject go = PhotonNetwork.Instantiate("Items/" + name, new Vector3(at.x, 0.2f, at.z + 1), Quaternion.identity, 0);
        EngineHost.Step();
        return go.GetComponent<T>();
    }

    // A hit zone dealt by this client at a spot, of the team of the attacker's prefab (by default an
    // animal, the other side of this player's human): it touches what is there
    public static T Hit<T>(GameObject prefab, Vector3 at, int damage = 1, string by = "Animals/Gorilla") where T : Trigger
    {
        T t = Object.Instantiate(prefab, at, Quaternion.identity).GetComponent<T>();
        t.team = Resources.Load<GameObject>(by).GetComponent<Character>().team;
        t.mine = true;
        t.attacker = t.gameObject;
        t.damage = damage;
        EngineHost.Step(2);
        return t;
    }
}
