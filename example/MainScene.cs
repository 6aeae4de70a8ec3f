/*
 * Builds the first scene from code: a splash root object and a "Menu" root object that carries the
 * network manager, the menu canvas, the in-game menu, the input and the camera. Build makes the
 * splash and then calls Menu in the same call, so both exist before the first frame. Menu fills
 * the manager's fields, the menus and their widgets through the small Add helpers, whose order
 * sets each object's initial state. Buttons and toggles call the manager, MenuController,
 * EditPostEffects and Player1Input directly, and Controls wires two copies of the controls panel
 * to a single Player1Input through reflection.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

// The first scene "Main": a splash that fades and loads the menu scene, and the "Menu" object that
// lives through every scene load: the network manager with the menus, lobbies and settings, the
// in-game menu, the input, the menu camera and the fader. Buttons are named after what they do.
public static class MainScene
{
    // The map the custom games name (one map)
    public const string MapName = "Zoo";

    /// <summary>
    /// Rebindable actions: Controls makes one button for each of these under both the keyboard
    /// scheme "" and the "Gamepad" scheme, so each controls panel gets 20 buttons, such as
    /// "JumpControl" and "GamepadJumpControl".
    /// </summary>
    static readonly string[] Bindings = { "JumpControl", "ShiftControl", "AbilityOne", "AbilityTwo", "BasicLeft", "BasicRight", "LeftHand", "RightHand", "LeftFoot", "RightFoot" };

    public static void Build()
    {
        // The splash is its own root object and not a child of Menu; its Image is added before the
        // ImageFade that fades it.
        GameObject splash = new GameObject("Splash");
        splash.AddComponent<Image>();
        ImageFade splashFade = splash.AddComponent<ImageFade>();
        splashFade.fadeTime = 1;
        splashFade.fadeOnStart = true;
        splashFade.loadOnFade = true;
        // Menu is built in the same call as the splash, so the manager and its menus already exist
        // when the splash starts fading.
        Menu();
    }

    // The "Menu" object (also the managers prefab SpawnManagerObject makes when a scene is opened
    // without it). The network manager's object; MenuController names its PhotonView 999 on every client
    public static GameObject Menu()
    {
        GameObject menu = new GameObject("Menu");
        // The PhotonView sits on the same object as ZooicideNetworkManager, so the manager and its
        // view share a GameObject.
        menu.AddComponent<PhotonView>();
        AudioSource music = menu.AddComponent<AudioSource>();
        music.loop = true;
        ZooicideNetworkManager net = menu.AddComponent<ZooicideNetworkManager>();
        // The skybox manager is a second component on the Menu object, and its storm child starts
        // inactive.
        net.skyBox = menu.AddComponent<SkyboxCycleManager>();
        // the rain and storm clouds over the park, off unless a weather turns them on
        net.skyBox.storm = AddChild("Storm", menu.transform, false);
        // A single Player1Input serves both controls panels: the menu's and the in-game copy are
        // both wired to this instance.
        Player1Input input = menu.AddComponent<Player1Input>();
        net.version = "V0.0.1";
        net.lightMat = new Material(Shader.Find("Standard"));
        net.spectateCam = Prefabs.SpectateCam;
        net.lobbySong = Prefabs.Clip("LobbySong", 120);
        net.mainSong = Prefabs.Clip("MainSong", 180);
        net.animalWinSong = Prefabs.Clip("AnimalWinSong", 7);
        net.animalLoseSong = Prefabs.Clip("AnimalLoseSong", 7);
        net.humanWinSong = Prefabs.Clip("HumanWinSong", 7);
        net.humanLoseSong = Prefabs.Clip("HumanLoseSong", 7);
        // Music starts on the lobby song; the AudioSource loops, and the same source is later
        // handed to EditPostEffects for its volume.
        music.clip = net.lobbySong;
        net.defaultTextColor = Color.white;
        net.leaderTextColor = new Color(1, 0.8f, 0);
        net.readyTextColor = new Color(0, 1, 0);

        GameObject cam = AddChild("MenuCamera", menu.transform, true);
        // The tag lets Camera.main find this camera; MenuController gets it in disableWith.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<PostProcessingBehaviour>().profile = new PostProcessingProfile();
        // One EventSystem is given to both MenuController and InGameMenuController through their e
        // fields.
        EventSystem events = AddChild("EventSystem", menu.transform, true).AddComponent<EventSystem>();
        GameObject fader = AddChild("Fader", menu.transform, true);
        // The fader's Image starts fully transparent, so the fader hides nothing until its
        // ImageFade changes it.
        fader.AddComponent<Image>().color = Color.clear;
        net.menuFader = fader.AddComponent<ImageFade>();
        net.menuFader.fadeTime = 1;
        // Empty labels like this one are skipped by Game.Show, which lists only Texts that show
        // something.
        net.debugText = AddLabel("DebugText", menu.transform, "");

        // The main menu; its menus in MenuController's order
        GameObject canvas = AddChild("MenuCanvas", menu.transform, true);
        net.mainMenu = canvas;
        MenuController menus = canvas.AddComponent<MenuController>();
        menus.e = events;
        menus.disableWith = new GameObject[] { cam };
        // The position of each name is its menu index: ChangeMenu(1..5) and the firstSelected
        // slots below use these indices, and lobbies 6 to 8 are also fetched through
        // MenuController's constants, so reordering the names breaks both.
        string[] names = { "Title", "MainMenu", "CreateGameMenu", "GameListMenu", "SettingsMenu", "ControlsMenu", "QuickplayLobby", "AnimalBrawlLobby", "CustomLobby" };
        menus.menus = new GameObject[names.Length];
        menus.firstSelected = new GameObject[names.Length];
        // Only the start menu and index 4 begin active; every other panel starts inactive.
        for (int i = 0; i < names.Length; i++)
        {
            // the settings panel is awake at load too, so its saved settings are applied on load;
            // MenuController.Start hides it
            menus.menus[i] = AddChild(names[i], canvas.transform, i == menus.startMenu || i == 4);
        }
        // UIManager gets its visionText later, from the in-game Playing panel.
        UIManager vision = canvas.AddComponent<UIManager>();
        net.countdown = AddLabel("Countdown", canvas.transform, "");
        // These labels are made active by AddLabel and then deactivated by Hidden, so they start
        // out of sight.
        net.waitingText = Hidden(AddLabel("WaitingText", canvas.transform, "Waiting for players...")).gameObject;
        net.searchingText = Hidden(AddLabel("SearchingText", canvas.transform, "Searching for a game...")).gameObject;

        // 0: name and connect
        Transform title = menus.menus[0].transform;
        // The version label starts empty.
        net.versionTexts = new Text[] { AddLabel("Version", title, "") };
        InputField nameInput = AddField("NameInput", title);
        net.nickName = AddLabel("NameText", nameInput.transform, "");
        // Game.Type sets the text and then invokes onEndEdit, so this listener mirrors the name
        // into NameText, and the end-edit listener added with the settings saves it.
        nameInput.onValueChanged.AddListener(text => net.nickName.text = text);
        // One click starts the connection and switches to menu 1 right away, without waiting for
        // the connection.
        menus.firstSelected[0] = AddButton("Play", title, () => { net.StartConnection(); menus.ChangeMenu(1); }).gameObject;
        AddButton("Quit", title, menus.QuitGame);

        // 1: game modes, shown once connected
        Transform main = menus.menus[1].transform;
        PlayerCountUI count = AddLabel("PlayerCount", main, "").gameObject.AddComponent<PlayerCountUI>();
        HelpText help = AddLabel("HelpText", main, "").gameObject.AddComponent<HelpText>();
        // Three phrases for four mode buttons: the loop below runs over the phrases, so GameList
        // gets no EventTrigger, and hovering it through Game.Hover throws.
        help.helpPhrases = new string[] { "Humans against animals.NEWLINEThe last side standing wins.", "Every animal for itself.", "Make a game of your own,NEWLINEpublic or private." };
        // The four mode buttons are also the PlayerCountUI's objectsToShow, in this order; the
        // help phrase indices follow it.
        count.objectsToShow = new GameObject[]
        {
            AddButton("Quickplay", main, () => { net.JoinLobbyByName("Quickplay"); menus.ChangeMenu(MenuController.QUICKPLAYLOBBY); }).gameObject,
            AddButton("AnimalBrawl", main, () => { net.JoinLobbyByName("AnimalBrawl"); menus.ChangeMenu(MenuController.ANIMALBRAWL); }).gameObject,
            AddButton("CustomGame", main, () => menus.ChangeMenu(2)).gameObject,
            AddButton("GameList", main, () => menus.ChangeMenu(3)).gameObject,
        };
        for (int i = 0; i < help.helpPhrases.Length; i++)
        {
            HoverHelp(count.objectsToShow[i], help, i);
        }
        menus.firstSelected[1] = count.objectsToShow[0];
        AddButton("Settings", main, () => menus.ChangeMenu(4));
        AddButton("Controls", main, () => menus.ChangeMenu(5));
        AddButton("Restart", main, menus.Restart);
        AddButton("Quit", main, menus.QuitGame);

        // 2: create a custom game
        Transform create = menus.menus[2].transform;
        net.gameName = AddField("GameName", create);
        net.password = AddField("Password", create);
        net.privateGame = AddToggle("Private", create, false, null);
        net.maxP = AddLabel("MaxPlayers", create, "8");
        // The counter starts at 8 and is kept between 2 and 8; MorePlayers and FewerPlayers step
        // it through Add and Subtract.
        UiInt maxPlayers = net.maxP.gameObject.AddComponent<UiInt>();
        maxPlayers.startValue = 8;
        maxPlayers.lowerLimit = 2;
        maxPlayers.upperLimit = 8;
        AddButton("MorePlayers", create, maxPlayers.Add);
        AddButton("FewerPlayers", create, maxPlayers.Subtract);
        net.gameMode = AddLabel("GameMode", create, "Classic");
        // NextMode is made without a listener because its TextUiSwitch lives on the button's own
        // object, which must exist before NextName can be wired.
        Button nextMode = AddButton("NextMode", create, null);
        TextUiSwitch modes = nextMode.gameObject.AddComponent<TextUiSwitch>();
        modes.text = net.gameMode;
        nextMode.onClick.AddListener(modes.NextName);
        net.map = AddLabel("Map", create, MapName);
        menus.firstSelected[2] = AddButton("CreateGame", create, net.CreateCustomGame).gameObject;
        AddButton("Back", create, () => menus.ChangeMenu(1));

        // 3: the list of custom games, public or private
        Transform list = menus.menus[3].transform;
        // OnEnableJoinLobby sits on the list panel itself, and the Games view it controls starts
        // inactive.
        OnEnableJoinLobby games = list.gameObject.AddComponent<OnEnableJoinLobby>();
        games.publicBtn = AddButton("Public", list, () => net.JoinLobbyByName("Public"));
        games.privateBtn = AddButton("Private", list, () => net.JoinLobbyByName("Private"));
        GameObject view = AddChild("Games", list, false);
        games.objsToControl = new GameObject[] { view };
        games.content = AddChild("Content", view.transform, true).AddComponent<RectTransform>();
        // The row template is built from GameRow through EngineHost.BuildPrefab, not placed in the
        // scene.
        games.customTemplate = EngineHost.BuildPrefab(null, GameRow);
        games.passAndJoinButton = AddChild("PasswordPanel", list, false);
        net.privatePassField = AddField("RoomPassword", games.passAndJoinButton.transform);
        // JoinPrivate gets no listener here; the password panel that holds it starts hidden.
        games.joinPass = AddButton("JoinPrivate", games.passAndJoinButton.transform, null);
        menus.firstSelected[3] = games.publicBtn.gameObject;
        AddButton("Back", list, () => menus.ChangeMenu(1));

        // 4: graphics, audio and display settings
        Transform settings = menus.menus[4].transform;
        // a voice sample that follows the voice volume (awake before the settings load)
        GameObject voice = AddChild("VoiceSample", settings, true);
        voice.AddComponent<AudioSource>();
        voice.AddComponent<VoiceFX>();
        // EditPostEffects is on the settings panel, which is active at load, so its components
        // wake with the scene.
        EditPostEffects effects = settings.gameObject.AddComponent<EditPostEffects>();
        effects.nameField = nameInput;
        nameInput.onEndEdit.AddListener(effects.SaveName);
        effects.musicSource = music;
        // Each handler ignores the new value and calls a toggle method. Unity's Toggle invokes
        // onValueChanged only when isOn changes, so Game.Toggle to the state a toggle already has
        // calls nothing. Only Fullscreen starts on.
        effects.buttons = new Toggle[]
        {
            AddToggle("AmbientOcclusion", settings, false, on => effects.ToggleAmbientOcclusion()),
            AddToggle("AntiAliasing", settings, false, on => effects.ToggleAntiAliasing()),
            AddToggle("Bloom", settings, false, on => effects.ToggleBloom()),
            AddToggle("LowQualityLighting", settings, false, on => effects.ToggleLowQualityLighting()),
            AddToggle("MotionBlur", settings, false, on => effects.ToggleMotionBlur()),
            AddToggle("Shadows", settings, false, on => effects.ToggleShaddows()),
            AddToggle("VSync", settings, false, on => effects.ToggleVSync()),
            AddToggle("Fullscreen", settings, true, on => effects.ToggleFullscreen()),
        };
        // Volume sliders start at 100 of 100.
        effects.masterVolume = Volume("MasterVolume", settings, effects.ChangeMasterVolume);
        effects.musicVolume = Volume("MusicVolume", settings, effects.ChangeMusicVolume);
        effects.voiceVolume = Volume("VoiceVolume", settings, effects.ChangeVoiceVolume);
        effects.curResolutionText = AddLabel("Resolution", settings, "");
        AddButton("ResolutionUp", settings, () => effects.ChangeResolution(true));
        AddButton("ResolutionDown", settings, () => effects.ChangeResolution(false));
        effects.curMonitorText = AddLabel("Display", settings, "");
        AddButton("DisplayUp", settings, () => effects.ChangeDisplay(true));
        AddButton("DisplayDown", settings, () => effects.ChangeDisplay(false));
        effects.applyResolutionButton = AddButton("Apply", settings, effects.ApplyResolution);
        // Apply starts not interactable, so Game.Click on it throws and Game.Show leaves it out of
        // the buttons line.
        effects.applyResolutionButton.interactable = false;
        menus.firstSelected[4] = effects.buttons[0].gameObject;
        AddButton("Back", settings, () => menus.ChangeMenu(1));

        // 5: controls (the in-game menu holds the second copy)
        Transform controls = menus.menus[5].transform;
        // The first rebind button, "JumpControl", becomes this menu's first selection.
        menus.firstSelected[5] = Controls(controls, input, "");
        AddToggle("GamepadMode", controls, false, on =>
        {
            if (on)
            {
                menus.StartAutoSelection();
            }
            else
            {
                menus.StopAutoSelection();
            }
        });
        AddButton("Back", controls, () => menus.ChangeMenu(1));

        // 6: the quickplay lobby (also the classic custom lobby): 8 human and 8 animal slots
        Transform quick = menus.menus[MenuController.QUICKPLAYLOBBY].transform;
        net.humansInQuickplay = new Text[8];
        net.animalsInQuickplay = new Text[8];
        net.classicKickButts = new Button[16];
        net.classicSwitchButts = new Button[16];
        for (int i = 0; i < 16; i++)
        {
            // Slots 0 to 7 are Human1..Human8 and slots 8 to 15 are Animal1..Animal8; for example,
            // i = 10 gives "Animal3", animalsInQuickplay[2], and index 10 of both button arrays.
            string slot = (i < 8 ? "Human" : "Animal") + (i % 8 + 1);
            (i < 8 ? net.humansInQuickplay : net.animalsInQuickplay)[i % 8] = AddLabel(slot, quick, "");
            // Kick and switch buttons start hidden and without listeners, one of each per slot,
            // indexed 0 to 15 like the slots.
            net.classicKickButts[i] = Hidden(AddButton("Kick" + slot, quick, null));
            net.classicSwitchButts[i] = Hidden(AddButton("Switch" + slot, quick, null));
        }
        net.quickplayReady = Vote(quick, net);
        Button quitQuick = AddButton("Quit", quick, net.QuitALobby);
        menus.firstSelected[6] = quitQuick.gameObject;

        // 7: the animal brawl lobby (also the brawl custom lobby)
        Transform brawl = menus.menus[MenuController.ANIMALBRAWL].transform;
        net.animalsInBrawl = new Text[8];
        net.brawlKickButts = new Button[8];
        for (int i = 0; i < 8; i++)
        {
            net.animalsInBrawl[i] = AddLabel("Brawler" + (i + 1), brawl, "");
            net.brawlKickButts[i] = Hidden(AddButton("KickBrawler" + (i + 1), brawl, null));
        }
        // Each lobby gets its own hidden vote button, all calling SetReady.
        net.animalbrawlReady = Vote(brawl, net);
        Button quitBrawl = AddButton("Quit", brawl, net.QuitALobby);
        menus.firstSelected[7] = quitBrawl.gameObject;
        // The quit buttons of lobbies 6 and 7 are the only two in this array.
        net.quitButtons = new Button[] { quitQuick, quitBrawl };

        // 8: the custom lobby's own controls, over lobby 6 or 7; the master's are switchModeButts
        Transform custom = menus.menus[MenuController.CUSTOM].transform;
        net.nameInLobby = AddLabel("LobbyName", custom, "");
        Text lobbyMode = AddLabel("LobbyMode", custom, "Classic");
        net.modeText = lobbyMode.gameObject.AddComponent<TextUiSwitch>();
        net.modeText.text = lobbyMode;
        // SwitchMode advances the mode label before calling SwitchGameMode.
        net.switchModeButts = new Button[]
        {
            AddButton("SwitchMode", custom, () => { net.modeText.NextName(); net.SwitchGameMode(); }),
            AddButton("StartGame", custom, net.StartCustom),
        };
        net.controlTeams = AddToggle("AllowTeamSwitch", custom, true, on => net.ControlTeams());
        net.switchTeams = AddButton("SwitchTeam", custom, net.SwitchTeamsCustom);
        menus.firstSelected[8] = net.switchTeams.gameObject;

        // The in-game menu: 0 playing, 1 paused, 2 controls; it hides itself after its Start
        GameObject inGame = AddChild("InGameMenu", menu.transform, true);
        net.inGameMenu = inGame;
        InGameMenuController pause = inGame.AddComponent<InGameMenuController>();
        pause.e = events;
        // Only Playing starts active; the pause and controls panels start inactive.
        pause.menus = new GameObject[] { AddChild("Playing", inGame.transform, true), AddChild("PauseMenu", inGame.transform, false), AddChild("PauseControls", inGame.transform, false) };
        // what the player's human looks at, shown over the game
        vision.visionText = AddLabel("VisionText", pause.menus[0].transform, "");
        Transform paused = pause.menus[1].transform;
        // Slot 0 is null because the Playing panel has nothing to select; slot 2 is the first
        // rebind button of the "2" controls copy.
        pause.firstSelected = new GameObject[]
        {
            null,
            AddButton("Resume", paused, () => pause.SetResume(true)).gameObject,
            Controls(pause.menus[2].transform, input, "2"),
        };
        AddButton("Restart", paused, pause.Restart);
        AddButton("Controls", paused, () => pause.ChangeMenu(2));
        AddButton("Quit", paused, pause.QuitGame);
        AddButton("Back", pause.menus[2].transform, () => pause.ChangeMenu(1));
        return menu;
    }

    // A row of the custom game list: name, mode, players, map, join button (read by child index)
    static GameObject GameRow()
    {
        // Children are added in the order name, mode, players, map, join; moving one shifts the
        // child index at which it is read.
        GameObject row = new GameObject("GameRow");
        row.AddComponent<RectTransform>();
        AddLabel("RoomName", row.transform, "");
        AddLabel("RoomMode", row.transform, "");
        AddLabel("RoomPlayers", row.transform, "");
        AddLabel("RoomMap", row.transform, "");
        AddButton("Join", row.transform, null);
        return row;
    }

    // The controls panel's widgets for Player1Input: copy "" is the menu's, "2" the in-game one.
    // Each rebind button shows its key on its child Text; returns the first button.
    static GameObject Controls(Transform panel, Player1Input input, string copy)
    {
        // The sensitivity sliders start at 20 on the 0 to 100 range that AddSlider sets.
        Wire(input, "sensitivity" + copy, AddSlider("MouseSensitivity", panel, 20, input.SaveSensitivity));
        Wire(input, "invertYToggle" + copy, AddToggle("InvertY", panel, false, input.SaveInvert));
        Wire(input, "gamepadSensitivity" + copy, AddSlider("GamepadSensitivity", panel, 20, input.SaveGamepadSensitivity));
        Wire(input, "gamepadInvertYToggle" + copy, AddToggle("GamepadInvertY", panel, false, input.SaveGamepadInvert));
        GameObject first = null;
        foreach (string scheme in new string[] { "", "Gamepad" })
        {
            foreach (string binding in Bindings)
            {
                // key is declared inside the loop, so each click listener below keeps its own
                // binding name.
                string key = scheme + binding;
                Button rebind = AddButton(key, panel, null);
                WaitForChange wait = rebind.gameObject.AddComponent<WaitForChange>();
                rebind.onClick.AddListener(() => { input.ChangeControl(key); wait.ChangeText(); });
                // The key label is a child of its button and fills the field named key plus copy;
                // for example, "AbilityOne" in the "2" copy goes to the field matching
                // "AbilityOne2".
                Wire(input, key + copy, AddLabel(key + "Key", rebind.transform, ""));
                // first is set only once, so it stays on the first keyboard button.
                first = first ?? rebind.gameObject;
            }
        }
        AddButton("ResetControls", panel, input.ResetDefaults);
        AddButton("ResetGamepadControls", panel, input.ResetGamepadDefaults);
        return first;
    }

    // Sets the inspector field of that name (Player1Input's fields differ in case only)
    static void Wire(object target, string field, object value)
    {
        // When no field matches, GetField returns null and this call throws, so every name built
        // in Controls must exist on Player1Input.
        target.GetType().GetField(field, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase).SetValue(target, value);
    }

    static Button Vote(Transform lobby, ZooicideNetworkManager net)
    {
        // The label is a child of the hidden button, so it shows only when the button does.
        Button vote = Hidden(AddButton("VoteToStart", lobby, net.SetReady));
        AddLabel("VoteToStartText", vote.transform, "Vote to Start");
        return vote;
    }

    // An EventTrigger as wired in the inspector: the pointer on a mode button shows its help phrase
    static void HoverHelp(GameObject button, HelpText help, int phrase)
    {
        // enter keeps the default eventID, which is PointerEnter; Game.Hover's OnPointerEnter and
        // OnPointerExit run these entries.
        EventTrigger.Entry enter = new EventTrigger.Entry();
        enter.callback.AddListener(data => help.SetPhrase(phrase));
        EventTrigger.Entry exit = new EventTrigger.Entry();
        exit.eventID = EventTriggerType.PointerExit;
        exit.callback.AddListener(data => help.Clear());
        EventTrigger trigger = button.AddComponent<EventTrigger>();
        trigger.triggers.Add(enter);
        trigger.triggers.Add(exit);
    }

    static T Hidden<T>(T c) where T : Component
    {
        // The same component is returned, so the call can wrap an Add helper inline.
        c.gameObject.SetActive(false);
        return c;
    }

    static GameObject AddChild(string name, Transform parent, bool active)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the new object's local position and scale under its parent.
        go.transform.SetParent(parent, false);
        // Set after parenting, so an inactive object is already in the hierarchy and never runs as
        // a root of its own.
        go.SetActive(active);
        return go;
    }

    static Text AddLabel(string name, Transform parent, string text)
    {
        // Labels are always created active; callers hide them with Hidden.
        Text label = AddChild(name, parent, true).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button AddButton(string name, Transform parent, UnityAction onClick)
    {
        Button button = AddChild(name, parent, true).AddComponent<Button>();
        // With a null action the button has no listener, so a caller can add one later, as
        // NextName is added for NextMode.
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    static InputField AddField(string name, Transform parent)
    {
        return AddChild(name, parent, true).AddComponent<InputField>();
    }

    static Toggle AddToggle(string name, Transform parent, bool isOn, UnityAction<bool> onChange)
    {
        Toggle toggle = AddChild(name, parent, true).AddComponent<Toggle>();
        // The initial state is set before the listener is added, so setting up a toggle does not
        // call its handler.
        toggle.isOn = isOn;
        if (onChange != null)
        {
            toggle.onValueChanged.AddListener(onChange);
        }
        return toggle;
    }

    static Slider AddSlider(string name, Transform parent, float value, UnityAction<float> onChange)
    {
        Slider slider = AddChild(name, parent, true).AddComponent<Slider>();
        // maxValue is raised to 100 before the value is set; otherwise Slider's default maximum of
        // 1 would clamp values like 20 down to 1.
        slider.maxValue = 100;
        slider.value = value;
        // The listener is added after the starting value, so setting up a slider fires nothing.
        slider.onValueChanged.AddListener(onChange);
        return slider;
    }

    // A 0-100 volume slider with its "N%" label
    static Slider Volume(string name, Transform parent, UnityAction<float> onChange)
    {
        Slider slider = AddSlider(name, parent, 100, onChange);
        SliderPercentage percent = AddLabel(name + "Percent", slider.transform, "100%").gameObject.AddComponent<SliderPercentage>();
        // SetPercentage is added after onChange, so a change reaches the settings first and the
        // label second. Nothing calls it at setup, so the label's starting "100%" matches the
        // slider's starting value of 100.
        slider.onValueChanged.AddListener(percent.SetPercentage);
        return slider;
    }
}
