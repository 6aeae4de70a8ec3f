using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The game map "MapModeling 1": the round managers, spawn points, doors, the power lever and
// terminal, lights, gas vents, hazards and the small map helpers, with blank placeholder art.
public static class MapScene
{
    public static void Build()
    {
        // the scene's lighting: the ambient intensity the low-quality lighting setting starts from
        RenderSettings.ambientIntensity = 2;
        // thick enough that a dive at 80 m/s is stopped, not pushed through
        GameObject ground = Box("Ground", new Vector3(0, -5, 0), new Vector3(400, 10, 400), false);
        ground.layer = LayerMask.NameToLayer("Ground");
        Box("Stairs", new Vector3(0, 1, 60), new Vector3(6, 2, 6), false).layer = LayerMask.NameToLayer("Stairs");

        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 40, -60);
        // an overview looking down on the park
        cam.transform.rotation = Quaternion.Euler(30, 0, 0);
        cam.AddComponent<Camera>();
        cam.AddComponent<FpsDisplay>();
        new GameObject("DofTarget").AddComponent<DofTarget>().cam = cam.transform;
        new GameObject("Sun").AddComponent<Light>().gameObject.AddComponent<Sun>();

        // On-screen texts of the round
        Transform hud = new GameObject("HUD").AddComponent<Canvas>().transform;
        GameManager game = Net("GameManager", Vector3.zero).AddComponent<GameManager>();
        game.humans = new List<GameObject>();
        game.gameWinText = Label("GameWinText", hud);
        game.connectionDebugs = Label("ConnectionText", hud);
        game.debugText = Label("DebugText", hud).gameObject;

        HumanManager humans = new GameObject("HumanManager").AddComponent<HumanManager>();
        humans.humans = new string[] { "Human" };
        humans.humanSpawnPositions = Points("HumanSpawns", 4, new Vector3(-40, 1, 0))[0].parent;

        AnimalManager animals = new GameObject("AnimalManager").AddComponent<AnimalManager>();
        animals.animals = new string[] { "Gorilla", "Kangaroo", "Ostrich" };
        animals.animalImageNames = animals.animals;
        animals.dummyObject = Rigs.Dummy;
        animals.animalSelectionMenu = Label("AnimalSelection", hud).gameObject;
        // brawl players take the spawn of their index
        animals.animalSpawnPositions = Points("AnimalSpawns", 8, new Vector3(40, 1, -20))[0].parent;
        animals.dummySpawnPositions = Points("DummySpawns", 4, new Vector3(40, 1, 40))[0].parent;
        animals.alphaSpawnPosition = new GameObject("FoodBowl").AddComponent<FoodBowlController>();
        animals.alphaSpawnPosition.transform.position = new Vector3(60, 1, 0);

        // ItemManager draws up to 30, 16 and 9 points of the tiers (key included)
        ItemManager items = Net("ItemManager", Vector3.zero).AddComponent<ItemManager>();
        items.key = Prefabs.Key;
        items.tier1Items = Prefabs.Tier1Items;
        items.tier2Items = Prefabs.Tier2Items;
        items.tier3Items = Prefabs.Tier3Items;
        items.tier1Spawns = Points("Tier1Spawns", 30, new Vector3(-30, 0, -40));
        items.tier2Spawns = Points("Tier2Spawns", 16, new Vector3(-30, 0, -50));
        items.tier3Spawns = Points("Tier3Spawns", 9, new Vector3(-30, 0, -60));

        // Cage doors keep the animals in until the round opens them: each stands 3 m in front of
        // three animal spawns, its bars on the panel, hinged at the right edge, that swings outward
        MapManager map = new GameObject("MapManager").AddComponent<MapManager>();
        map.lightMat = new Material(Shader.Find("Standard"));
        map.cageDoors = new Door[3];
        for (int i = 0; i < 3; i++)
        {
            map.cageDoors[i] = Door("CageDoor " + (i + 1), new Vector3(43 + 9 * i, 0, -17));
            // the reach sphere left on the root, on a layer no ground check casts against
            map.cageDoors[i].gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
            map.cageDoors[i].door.localPosition = new Vector3(4.5f, 2, 0);
            BoxCollider bars = map.cageDoors[i].door.gameObject.AddComponent<BoxCollider>();
            bars.size = new Vector3(9, 4, 0.5f);
            bars.center = new Vector3(-4.5f, 0, 0);
        }
        map.lights = new Light[3];
        for (int i = 0; i < 3; i++)
        {
            map.lights[i] = new GameObject("Lamp " + (i + 1)).AddComponent<Light>();
            map.lights[i].transform.position = new Vector3(-20 + 20 * i, 8, 20);
            map.lights[i].enabled = false;
        }
        map.gasVents = new GasController[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject vent = new GameObject("GasVent " + (i + 1));
            vent.transform.position = new Vector3(20 * i, 0, 30);
            AudioSource hiss = vent.AddComponent<AudioSource>();
            hiss.clip = Prefabs.Clip("GasHiss", 2);
            hiss.loop = true;
            ParticleSystem.MainModule gas = vent.AddComponent<ParticleSystem>().main;
            gas.duration = 5;
            map.gasVents[i] = vent.AddComponent<GasController>();
        }

        // The lever starts the terminal text that powers the park
        TerminalDisplay terminal = new GameObject("Terminal").AddComponent<Text>().gameObject.AddComponent<TerminalDisplay>();
        terminal.textLines.AddRange(new string[] { "Booting park", "Power on" });
        terminal.waitTimes.AddRange(new int[] { 1, 0 });
        terminal.textAction.AddRange(new TerminalDisplay.LineCommands[] { TerminalDisplay.LineCommands.None, TerminalDisplay.LineCommands.PowerOnPark });
        HingeLever lever = Hinged<HingeLever>("Lever", new Vector3(-10, 1, 20));
        lever.onTargetPos = 45;
        lever.offTargetPos = -45;
        lever.terminal = terminal;

        HingeDoor hingeDoor = Hinged<HingeDoor>("HingeDoor", new Vector3(-40, 1, 20));
        hingeDoor.openTargetPos = 90;
        hingeDoor.GetComponent<Rigidbody>().isKinematic = true;

        GameObject broken = Door("BreakableDoor", new Vector3(0, 0, -20)).gameObject;
        // its box stays on the root: the whole door falls when broken
        broken.AddComponent<BoxCollider>().size = new Vector3(4, 4, 0.5f);
        broken.tag = "Breakable";
        broken.AddComponent<Rigidbody>().isKinematic = true;
        BreakableDoor breakable = broken.AddComponent<BreakableDoor>();
        breakable.hitSound = broken.AddComponent<AudioSource>();
        breakable.hitSound.clip = Prefabs.Clip("DoorHit", 0.5f);
        breakable.script = broken.GetComponent<Door>();
        breakable.trigger = broken.GetComponent<SphereCollider>();

        AutomaticDoor auto = Box("AutomaticDoor", new Vector3(-20, 2, 0), new Vector3(4, 4, 4), true).AddComponent<AutomaticDoor>();
        auto.objectsInside = new List<GameObject>();
        auto.innerRDoor = Prefabs.Node("InnerRDoor", auto.transform, 1.2f, 0, -0.34f).transform;
        auto.innerLDoor = Prefabs.Node("InnerLDoor", auto.transform, -1.2f, 0, -0.34f).transform;

        GameObject gate = Box("Gate", new Vector3(20, 2, -40), new Vector3(6, 4, 0.5f), false);
        gate.AddComponent<PhotonView>();
        GateDoor gateDoor = gate.AddComponent<GateDoor>();
        gateDoor.openHeight = 4;
        Reach(Net("GateButton", new Vector3(16, 1, -40))).AddComponent<GateButton>().door = gateDoor;

        // Hazards and food
        GetFatTrigger food = Hazard<GetFatTrigger>("Food", new Vector3(-20, 0.5f, 40));
        // eating only fattens
        food.damage = 0;
        food.gameObject.AddComponent<PhotonView>();
        Hazard<InstaKillTrigger>("Grinder", new Vector3(150, 1, 150));

        // Map helpers
        GameObject hub = new GameObject("FanHub");
        hub.transform.position = new Vector3(0, 10, 40);
        RotateAround fan = Prefabs.Node("Fan", hub.transform, 2, 0, 0).AddComponent<RotateAround>();
        fan.Target = hub.transform;
        fan.Speed = 90;
        new GameObject("Sign").AddComponent<FaceMainCamera>().transform.position = new Vector3(0, 3, 0);
        new GameObject("ReflectionProbe").AddComponent<ReflectionProbe>().gameObject.AddComponent<ReflectionUpdate>().updateTime = 1;
        GameObject speaker = Reach(new GameObject("Speaker"));
        speaker.transform.position = new Vector3(-30, 1, 20);
        speaker.AddComponent<AudioSource>();
        speaker.AddComponent<VoiceFX>();
        TalkingEffect.SoundProfile voice = new TalkingEffect.SoundProfile();
        voice.sounds = new AudioClip[] { Prefabs.Clip("Hello", 1), Prefabs.Clip("Hi", 1), Prefabs.Clip("Key", 0.5f) };
        speaker.AddComponent<TalkingEffect>().soundProfiles = new TalkingEffect.SoundProfile[] { voice };
        GameObject wheel = new GameObject("Wheel");
        wheel.transform.position = new Vector3(10, 1, 60);
        wheel.AddComponent<Rigidbody>().useGravity = false;
        ExampleWheelController wheelSpin = wheel.AddComponent<ExampleWheelController>();
        wheelSpin.acceleration = 10;
        wheelSpin.motionVectorRenderer = wheel.AddComponent<MeshRenderer>();

        // The effects demo: an explosion flash restarted every few seconds, with its frame counter
        GameObject demo = new GameObject("ExplosionDemo");
        demo.transform.position = new Vector3(100, 1, 100);
        demo.AddComponent<ExplosionDemoReactivator>().TimeDelayToReactivate = 3;
        demo.AddComponent<ExplosionsFPS>();
        GameObject flash = Prefabs.Node("Flash", demo.transform, 0, 1, 0);
        flash.AddComponent<Light>();
        flash.AddComponent<ExplosionsLightCurves>();
        flash.AddComponent<MeshRenderer>();
        flash.AddComponent<ExplosionsDeactivateRendererByTime>().TimeDelay = 0.5f;
    }

    static GameObject Box(string name, Vector3 position, Vector3 size, bool trigger)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    // An object with a scene PhotonView (ID given in wake order)
    static GameObject Net(string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<PhotonView>();
        return go;
    }

    // A trigger sphere where a human gets offered the object
    static GameObject Reach(GameObject go)
    {
        SphereCollider c = go.AddComponent<SphereCollider>();
        c.isTrigger = true;
        c.radius = 2;
        return go;
    }

    static Text Label(string name, Transform hud)
    {
        GameObject go = Prefabs.Node(name, hud, 0, 0, 0);
        go.SetActive(false);
        return go.AddComponent<Text>();
    }

    // A row of spawn points under one parent
    static Transform[] Points(string name, int count, Vector3 start)
    {
        Transform parent = new GameObject(name).transform;
        Transform[] points = new Transform[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = Prefabs.Node(name + " " + i, parent, start.x + 3 * i, start.y, start.z).transform;
        }
        return points;
    }

    // A door that swings its panel open (cage doors, the breakable door)
    static Door Door(string name, Vector3 position)
    {
        GameObject go = Reach(Net(name, position));
        go.AddComponent<AudioSource>();
        Door door = go.AddComponent<Door>();
        door.door = Prefabs.Node("Panel", go.transform, 0, 2, 0).transform;
        door.openTargetPos = new Vector3(0, 90, 0);
        return door;
    }

    // A hinged item on a rigidbody: the hinge door and the lever
    static T Hinged<T>(string name, Vector3 position) where T : Item
    {
        GameObject go = Reach(Net(name, position));
        go.AddComponent<BoxCollider>().size = new Vector3(1, 2, 0.2f);
        go.AddComponent<Rigidbody>();
        go.AddComponent<HingeJoint>();
        go.AddComponent<AudioSource>();
        return go.AddComponent<T>();
    }

    // A standing hit zone of no team that hits whoever walks in
    static T Hazard<T>(string name, Vector3 position) where T : Trigger
    {
        T t = Prefabs.Zone<T>(name, 1.5f, 1);
        t.transform.position = position;
        t.hasLifeTime = false;
        t.mine = true;
        t.team = -1;
        return t;
    }
}
