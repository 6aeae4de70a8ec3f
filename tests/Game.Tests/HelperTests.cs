using UnityEngine;
using Xunit;
using static Arena;

// Effects, physics helpers and map helpers, where the map and the rigs hold them
public class HelperTests
{
    // The map as a round shows it: the main menu (and its camera) put away
    static void Round()
    {
        Arena.Map("human");
        ZooicideNetworkManager.instance.mainMenu.SetActive(false);
        EngineHost.Step();
    }

    [Fact]
    public void Effects_FlashFollowsItsCurve_HidesAndRestarts_FrameRateShown()
    {
        Round();
        Light flash = Game.Find<Light>("Flash");
        ExplosionsLightCurves curve = flash.GetComponent<ExplosionsLightCurves>();
        MeshRenderer mesh = flash.GetComponent<MeshRenderer>();
        // the renderer turns off 0.5 s after the flash starts
        EngineHost.Run(0.6f);
        Assert.False(mesh.enabled);
        // the demo reactivator restarts its children every 3 s: shown again, the light from the curve's start
        int frames = 0;
        for (; !mesh.enabled && frames < 150; frames++)
        {
            EngineHost.Step();
        }
        Assert.InRange(frames, 1, 149);
        float start = Time.time;
        EngineHost.Run(0.3f);
        Assert.Equal(curve.LightCurve.Evaluate(Time.time - start), flash.intensity, 3);
        Assert.InRange(flash.intensity, 0.1f, 0.9f);
        EngineHost.Run(0.3f);
        Assert.False(mesh.enabled);
        // ExplosionsFPS and FpsDisplay draw the frame rate of 50 frames a second
        Assert.Contains(Game.Show(), l => l.StartsWith("gui: FPS: 5"));
        Assert.Contains("gui: 20.0 ms (50 fps)", Game.Show());
    }

    [Fact]
    public void PhysicsHelpers_KeepTheRigTogether()
    {
        Human me = Arena.Human();
        Rigidbody main = me.body.main;
        // SetAnchorToParent hinged the head to the neck when it woke
        Assert.Equal(me.head.transform.parent.GetComponent<Rigidbody>(), me.head.GetComponent<HingeJoint>().connectedBody);
        // ExtraGravity: the armature falls by its own pull, not the world's
        Assert.False(main.useGravity);
        main.position += Vector3.up * 20;
        main.velocity = Vector3.zero;
        EngineHost.Step();
        Assert.Equal(-1250f / 50 * 0.02f, main.velocity.y, 3);
        // RigidbodyVelocityClamp caps the speed at 100
        main.velocity = Vector3.up * 500;
        EngineHost.Step();
        Assert.InRange(main.velocity.y, 99, 100);
        // AntiJointStick keeps a hand within 5 of its forearm; JointPosLock eases it back
        Transform hand = me.rightHandHolder;
        Vector3 rest = hand.localPosition;
        hand.localPosition = new Vector3(6, 8, 0);
        EngineHost.Step();
        Assert.Equal(5f, hand.localPosition.magnitude, 3);
        EngineHost.Run(2);
        Assert.True(Vector3.Distance(rest, hand.localPosition) < 0.1f);
        // ShrinkAndDestroy: a gun's hit effect shrinks away, its renderer off after 0.5 s
        PhotonHost.AddRemotePlayer("ann");
        EngineHost.Step();
        GameObject gun = PhotonHost.RemoteInstantiate("ann", "Items/Gun", new Vector3(0, 1, 30), Quaternion.identity);
        PhotonHost.RemoteRpc("ann", gun.GetComponent<PhotonView>().viewID, "ShowHit", new Vector3(0, 1, 20), Quaternion.identity);
        EngineHost.Step();
        GameObject hit = Object.FindObjectOfType<ShrinkAndDestroy>().gameObject;
        EngineHost.Run(0.52f);
        Assert.InRange(hit.transform.localScale.x, 0.75f, 0.85f);
        Assert.False(hit.GetComponent<MeshRenderer>().enabled);
        EngineHost.Run(0.7f);
        Assert.True(hit == null);
    }

    [Fact]
    public void MapHelpers_DoWhatTheySay()
    {
        Round();
        // the managers came from the Main scene: the menu scene's spawner removed itself
        Assert.Single(Object.FindObjectsOfType<ZooicideNetworkManager>());
        Assert.Empty(Object.FindObjectsOfType<SpawnManagerObject>());
        // GasController, as the map manager starts it: hiss and gas, then gone
        GasController vent = Object.FindObjectOfType<GasController>();
        vent.StartCoroutine(vent.StartGas());
        EngineHost.Step();
        Assert.True(vent.GetComponent<AudioSource>().isPlaying && vent.GetComponent<ParticleSystem>().isPlaying);

        // AutomaticDoor opens only once powered, while something is inside
        AutomaticDoor door = Object.FindObjectOfType<AutomaticDoor>();
        GameObject bat = PhotonNetwork.Instantiate("Items/Bat", door.transform.position, Quaternion.identity, 0);
        EngineHost.Run(0.5f);
        Assert.Equal(1.2f, door.innerRDoor.localPosition.x, 3);
        GameManager.instance.GetComponent<PhotonView>().RPC("StartAnimalBrawlRPC", PhotonTargets.All);
        EngineHost.Run(1.1f);
        Assert.Equal(3.6f, door.innerRDoor.localPosition.x, 3);
        Assert.Equal(-3.6f, door.innerLDoor.localPosition.x, 3);
        bat.transform.position = new Vector3(-20, 1, 30);
        EngineHost.Run(1.1f);
        Assert.Equal(1.2f, door.innerRDoor.localPosition.x, 3);

        // RotateAround turns the fan about its hub at 90 degrees a second
        Transform fan = Game.Find<Transform>("Fan"), hub = fan.parent;
        Vector3 from = fan.position - hub.position;
        EngineHost.Step(25);
        Assert.True(Vector3.Distance(Quaternion.Euler(0, 45, 0) * from, fan.position - hub.position) < 0.01f);
        // FaceMainCamera faces the view; DofTarget sits where the camera looks on the ground
        Assert.True(Vector3.Distance(Camera.main.transform.forward, Game.Find<Transform>("Sign").forward) < 0.001f);
        Vector3 focus = Game.Find<Transform>("DofTarget").position;
        Assert.Equal(0f, focus.y, 2);
        Assert.Equal(-60 + 40 / Mathf.Tan(30 * Mathf.Deg2Rad), focus.z, 1);
        // TalkingEffect says a chatter clip each time a character comes near, never the key sound
        AudioSource speaker = Game.Find<AudioSource>("Speaker");
        GameObject visitor = new GameObject("Visitor");
        visitor.tag = "Character";
        visitor.AddComponent<BoxCollider>();
        visitor.AddComponent<Rigidbody>().isKinematic = true;
        var heard = new System.Collections.Generic.SortedSet<string>();
        for (int i = 0; i < 8; i++)
        {
            visitor.transform.position = speaker.transform.position + Vector3.up * (i % 2 * 10);
            EngineHost.Run(1.1f);
            heard.Add(speaker.clip.name);
        }
        Assert.Equal(new[] { "Hello", "Hi" }, heard);
        // ExampleWheelController spins the wheel with the up arrow and sets its motion blur
        Rigidbody wheel = Game.Find<Rigidbody>("Wheel");
        Game.Key(KeyCode.UpArrow, true);
        EngineHost.Run(0.5f);
        Game.Key(KeyCode.UpArrow, false);
        Assert.InRange(wheel.angularVelocity.x, -5.3f, -4.9f);
        Assert.Equal(-wheel.angularVelocity.x / 100, wheel.GetComponent<MeshRenderer>().material.GetFloat(Shader.PropertyToID("_MotionAmount")), 2);
        Assert.True(vent == null);
    }

    // Opened without the Main scene (as in the editor), the menu scene makes the managers, once
    [Fact]
    public void ManagerSpawner_MakesTheManagersOnlyWhenMissing()
    {
        Game.Start("MapModeling");
        Assert.Single(Object.FindObjectsOfType<ZooicideNetworkManager>());
        // loaded again, the scene leaves one set of managers
        UnityEngine.SceneManagement.SceneManager.LoadScene("MapModeling");
        EngineHost.Step(2);
        Assert.Single(Object.FindObjectsOfType<ZooicideNetworkManager>());
        Assert.Single(Object.FindObjectsOfType<MenuController>());
        Assert.Single(Object.FindObjectsOfType<Player1Input>());
    }
}
