using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Starts the game on the stand-ins and plays the player's part: the example and the tests drive
// the game through these calls. Each action runs one frame after it, as a click would in Unity.
public static class Game
{
    // Scenes in build order: Application.LoadLevel(1) is the menu scene. The game starts in
    // "Main"; another first scene is one opened on its own, as in the editor.
    public static void Start(string scene = "Main")
    {
        EngineHost.Reset();
        PhotonHost.Reset();
        sentSeen = 0;
        streamSeen.Clear();
        EngineHost.RegisterScene("Main", MainScene.Build);
        EngineHost.RegisterScene("MapModeling", MenuScene.Build);
        EngineHost.RegisterScene("MapModeling 1", MapScene.Build);
        Prefabs.RegisterAll();
        EngineHost.LoadScene(scene);
        EngineHost.Step();
    }

    // Invokes the onClick of the active Button named name.
    public static void Click(string name)
    {
        Button button = Active<Button>(name);
        if (!button.interactable)
        {
            throw new InvalidOperationException(name + " is not interactable");
        }
        InFrame(button.onClick.Invoke);
    }

    // Sets the text of the active InputField named name, then ends the edit as leaving the field does.
    public static void Type(string name, string text)
    {
        InputField field = Active<InputField>(name);
        InFrame(() =>
        {
            field.text = text;
            field.onEndEdit.Invoke(field.text);
        });
    }

    public static void Toggle(string name, bool on)
    {
        Toggle toggle = Active<Toggle>(name);
        InFrame(() => toggle.isOn = on);
    }

    public static void Slide(string name, float value)
    {
        Slider slider = Active<Slider>(name);
        InFrame(() => slider.value = value);
    }

    // Moves the pointer onto the active object named name: the EventTrigger it left gets
    // PointerExit, this one PointerEnter.
    public static void Hover(string name)
    {
        EventTrigger trigger = Active<EventTrigger>(name);
        InFrame(() =>
        {
            if (hovered)
            {
                hovered.OnPointerExit(new PointerEventData(null));
            }
            hovered = trigger;
            trigger.OnPointerEnter(new PointerEventData(null));
        });
    }

    static EventTrigger hovered;

    // Runs one frame with the action done at its start, as Unity's event system handles the UI
    // during a frame (so what the action destroys is gone before a scene it loads is built).
    // An exception is logged as Unity logs it.
    static void InFrame(Action action)
    {
        Action handler = null;
        handler = () =>
        {
            EngineHost.FrameStarted -= handler;
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        };
        EngineHost.FrameStarted += handler;
        EngineHost.Step();
    }

    public static void Key(KeyCode key, bool down)
    {
        EngineHost.SetKey(key, down);
        EngineHost.Step();
    }

    public static void Axis(string name, float value)
    {
        EngineHost.SetAxis(name, value);
        EngineHost.Step();
    }

    public static void Mouse(int button, bool down)
    {
        EngineHost.SetMouseButton(button, down);
        EngineHost.Step();
    }

    public static void Wait(float seconds)
    {
        EngineHost.Run(seconds);
    }

    // The active menu panels, the active buttons, every active Text that shows something and
    // the labels OnGUI drew in the last frame.
    public static List<string> Show()
    {
        List<string> panels = new List<string>();
        if (MenuController.instance)
        {
            AddActive(panels, MenuController.instance.menus);
        }
        if (InGameMenuController.instance)
        {
            AddActive(panels, InGameMenuController.instance.menus);
        }
        List<string> buttons = new List<string>();
        foreach (Button b in Object.FindObjectsOfType<Button>())
        {
            if (b.interactable && !buttons.Contains(b.name))
            {
                buttons.Add(b.name);
            }
        }
        List<string> lines = new List<string>();
        lines.Add("menus: " + string.Join(", ", panels));
        lines.Add("buttons: " + string.Join(", ", buttons));
        foreach (Text t in Object.FindObjectsOfType<Text>())
        {
            if (!string.IsNullOrEmpty(t.text))
            {
                lines.Add(t.name + ": " + t.text.Replace("\n", "\\n"));
            }
        }
        foreach (string label in EngineHost.GuiLabels)
        {
            lines.Add("gui: " + label);
        }
        return lines;
    }

    static void AddActive(List<string> names, GameObject[] menus)
    {
        foreach (GameObject m in menus)
        {
            if (m && m.activeInHierarchy)
            {
                names.Add(m.name);
            }
        }
    }

    // The object named name (or ROOT/CHILD/..., ROOT a name or a view ID): where it is and whether
    // it is active, then for each of its components the public fields and properties of plain types
    // (an object it refers to by name).
    public static List<string> Look(string name)
    {
        string[] path = name.Split(new[] { '/' }, 2);
        int id;
        PhotonView view = int.TryParse(path[0], out id) ? PhotonView.Find(id) : null;
        Transform t = view ? view.transform : Find<Transform>(path[0]);
        if (t != null && path.Length > 1)
        {
            t = t.Find(path[1]);
        }
        if (t == null)
        {
            throw new ArgumentException("no object named " + name);
        }
        List<string> lines = new List<string>();
        lines.Add(name + ": position " + t.position + ", rotation " + t.eulerAngles + ", active " + t.gameObject.activeInHierarchy);
        foreach (Component c in t.GetComponents<Component>())
        {
            List<string> values = new List<string>();
            foreach (MemberInfo m in c.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                string value = Plain(c, m);
                if (value != null)
                {
                    values.Add(m.Name + "=" + value);
                }
            }
            lines.Add("  " + c.GetType().Name + ": " + string.Join(", ", values));
        }
        return lines;
    }

    // A member's value as text when it is of a plain type, else null. What every component has
    // (gameObject, transform, name, tag) is left out, and material, whose reading copies it.
    static string Plain(Component c, MemberInfo m)
    {
        FieldInfo f = m as FieldInfo;
        PropertyInfo p = m as PropertyInfo;
        Type type = f != null ? f.FieldType : p != null && p.CanRead && p.GetIndexParameters().Length == 0 ? p.PropertyType : null;
        if (type == null || m.DeclaringType == typeof(Component) || m.DeclaringType == typeof(Object) || m.Name == "material")
        {
            return null;
        }
        bool refers = typeof(Object).IsAssignableFrom(type);
        if (!refers && !type.IsPrimitive && !type.IsEnum && type != typeof(string) && type != typeof(Vector2) && type != typeof(Vector3) && type != typeof(Quaternion))
        {
            return null;
        }
        object v;
        try
        {
            v = f != null ? f.GetValue(c) : p.GetValue(c);
        }
        catch (TargetInvocationException)
        {
            return null;
        }
        if (refers)
        {
            Object o = (Object)v;
            return o ? o.name : "null";
        }
        return v is Quaternion ? ((Quaternion)v).eulerAngles.ToString() : Convert.ToString(v, CultureInfo.InvariantCulture);
    }

    // What this client has sent since the last call, from the Photon stand-in's record, then a
    // line for each view it streamed since then, with the last values it wrote
    static int sentSeen;
    static readonly Dictionary<int, object[]> streamSeen = new Dictionary<int, object[]>();

    public static List<string> Sent()
    {
        List<string> lines = new List<string>();
        for (int i = Math.Min(sentSeen, PhotonHost.Sent.Count); i < PhotonHost.Sent.Count; i++)
        {
            lines.Add(PhotonHost.Sent[i].ToString());
        }
        sentSeen = PhotonHost.Sent.Count;
        foreach (PhotonView view in Object.FindObjectsOfType<PhotonView>())
        {
            object[] values = PhotonHost.Serialized(view.viewID);
            object[] seen;
            if (view.isMine && values != null && (!streamSeen.TryGetValue(view.viewID, out seen) || seen != values))
            {
                streamSeen[view.viewID] = values;
                lines.Add("Stream " + view.viewID + " (" + string.Join(", ", Array.ConvertAll(values, v => v == null ? "null" : v.ToString())) + ")");
            }
        }
        return lines;
    }

    // The component T on the object named name: an active one first, else an inactive one.
    public static T Find<T>(string name) where T : Component
    {
        foreach (T c in Object.FindObjectsOfType<T>())
        {
            if (c.name == name)
            {
                return c;
            }
        }
        foreach (Transform t in Object.FindObjectsOfType<Transform>())
        {
            if (t.parent == null)
            {
                foreach (T c in t.GetComponentsInChildren<T>(true))
                {
                    if (c.name == name)
                    {
                        return c;
                    }
                }
            }
        }
        return null;
    }

    static T Active<T>(string name) where T : Component
    {
        T c = Find<T>(name);
        if (c == null || !c.gameObject.activeInHierarchy)
        {
            throw new ArgumentException("no active " + typeof(T).Name + " named " + name);
        }
        return c;
    }

    // Another client's room in a lobby, with the properties this game's own clients give their
    // rooms (room names end in a 36-character GUID, as the game makes them); extra overrides them.
    public static void RemoteRoom(string owner, string room, string lobby, Hashtable extra)
    {
        RoomOptions options = new RoomOptions();
        options.MaxPlayers = 8;
        options.CustomRoomProperties = new Hashtable { { "inGame", 0 }, { "curHumans", 0 }, { "curAnimals", 0 } };
        options.CustomRoomPropertiesForLobby = new string[] { "inGame" };
        if (lobby == "Public" || lobby == "Private")
        {
            options.CustomRoomProperties["mode"] = "Classic";
            options.CustomRoomProperties["map"] = MainScene.MapName;
            options.CustomRoomProperties["p"] = string.Empty;
            options.CustomRoomPropertiesForLobby = new string[] { "mode", "map", "p", "inGame" };
        }
        if (extra != null)
        {
            foreach (object key in extra.Keys)
            {
                options.CustomRoomProperties[key] = extra[key];
            }
        }
        PhotonHost.CreateRemoteRoom(owner, room + Guid.NewGuid().ToString(), lobby, options);
        EngineHost.Step();
    }

    // A command value: int, float, bool, null, @NAME for that player, x,y,z a Vector3, x,y,z,w a
    // Quaternion, else the string.
    public static object Parse(string value)
    {
        int i;
        float f;
        bool b;
        float[] n = Array.ConvertAll(value.Split(','), s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : float.NaN);
        if (n.Length == 3 && !Array.Exists(n, float.IsNaN))
        {
            return new Vector3(n[0], n[1], n[2]);
        }
        if (n.Length == 4 && !Array.Exists(n, float.IsNaN))
        {
            return new Quaternion(n[0], n[1], n[2], n[3]);
        }
        if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
        {
            return i;
        }
        if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
        {
            return f;
        }
        if (bool.TryParse(value, out b))
        {
            return b;
        }
        if (value == "null")
        {
            return null;
        }
        if (value.StartsWith("@"))
        {
            string player = value.Substring(1);
            return PhotonNetwork.player.name == player ? PhotonNetwork.player : PhotonHost.Remote(player);
        }
        return value;
    }

    // Runs one command line and returns what it prints.
    public static List<string> Run(string line)
    {
        List<string> output = new List<string>();
        string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        {
            return output;
        }
        switch (w[0])
        {
            case "click": Click(w[1]); break;
            case "type": Type(w[1], string.Join(" ", w, 2, w.Length - 2)); break;
            case "toggle": Toggle(w[1], w[2] == "on"); break;
            case "slide": Slide(w[1], Float(w[2])); break;
            case "hover": Hover(w[1]); break;
            case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true), w[2] == "down"); break;
            case "axis": Axis(string.Join(" ", w, 1, w.Length - 2), Float(w[w.Length - 1])); break;
            case "mouse": Mouse(int.Parse(w[1]), w[2] == "down"); break;
            case "wait": Wait(Float(w[1])); break;
            case "show": output.AddRange(Show()); break;
            case "look": output.AddRange(Look(string.Join(" ", w, 1, w.Length - 1))); break;
            case "sent": output.AddRange(Sent()); break;
            case "peer": Peer(w); break;
            case "net": Net(w[1]); break;
            default: output.Add("unknown command: " + w[0]); break;
        }
        return output;
    }

    // The server's part: "fail" fails the next connect, "drop" drops the connection.
    static void Net(string what)
    {
        if (what == "fail")
        {
            PhotonHost.FailNextConnect = true;
        }
        else if (what == "drop")
        {
            PhotonHost.Disconnect();
            EngineHost.Step();
        }
        else
        {
            throw new ArgumentException("unknown net command: " + what);
        }
    }

    static void Peer(string[] w)
    {
        if (w[1] == "join")
        {
            PhotonHost.AddRemotePlayer(w[2]);
        }
        else if (w[1] == "leave")
        {
            PhotonHost.RemoveRemotePlayer(w[2]);
        }
        else if (w[2] == "prop")
        {
            PhotonHost.SetRemoteProperties(w[1], new Hashtable { { w[3], Parse(w[4]) } });
        }
        else if (w[2] == "rpc")
        {
            PhotonHost.RemoteRpc(w[1], int.Parse(w[3]), w[4], Values(w, 5));
        }
        else if (w[2] == "stream")
        {
            // that player, the view's owner, sends its update: this client's copy reads it
            PhotonHost.RemoteSerialize(int.Parse(w[3]), Values(w, 4));
        }
        else if (w[2] == "room")
        {
            Hashtable extra = new Hashtable();
            for (int i = 5; i < w.Length; i++)
            {
                string[] kv = w[i].Split('=');
                extra[kv[0]] = kv.Length > 1 ? Parse(kv[1]) : string.Empty;
            }
            RemoteRoom(w[1], w[3], w[4], extra);
            return;
        }
        else if (w[2] == "spawn")
        {
            // that player's character or item appears here (as its PhotonNetwork.Instantiate)
            GameObject go = PhotonHost.RemoteInstantiate(w[1], w[3], new Vector3(Float(w[4]), Float(w[5]), Float(w[6])), Quaternion.identity);
            Console.WriteLine(w[3] + " of " + w[1] + ": view " + go.GetComponent<PhotonView>().viewID);
        }
        else
        {
            throw new ArgumentException("unknown peer command: " + w[2]);
        }
        EngineHost.Step();
    }

    // The command's words from index from on, each parsed
    static object[] Values(string[] w, int from)
    {
        object[] values = new object[w.Length - from];
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = Parse(w[from + i]);
        }
        return values;
    }

    static float Float(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }
}
