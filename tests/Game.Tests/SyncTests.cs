using System.Linq;
using UnityEngine;
using Xunit;

// What owners send and how the other clients' copies follow
public class SyncTests
{
    static int View(GameObject go)
    {
        return go.GetComponent<PhotonView>().viewID;
    }

    [Fact]
    public void Sync_OwnersSend_RemoteCopiesFollow()
    {
        // squads: the owner re-syncs each baby every 5 s
        Arena.Map("human");
        Gorilla mine = PhotonNetwork.Instantiate("Animals/Gorilla", new Vector3(20, 1, 0), Quaternion.identity, 0).GetComponent<Gorilla>();
        EngineHost.Step();
        mine.SpawnSquad();
        EngineHost.Run(5.1f);
        foreach (Squad squad in mine.mySquad)
        {
            SentMessage m = PhotonHost.Sent.Last(s => s.Method == "RPCSync" && s.ViewID == squad.phoView.viewID);
            Assert.Equal(PhotonTargets.Others, m.Target);
            Assert.True(Vector3.Distance(squad.body.main.position, (Vector3)m.Args[0]) < 0.5f);
        }
        HumanManager.instance.SpawnHuman();
        EngineHost.Run(0.5f);
        Human me = Object.FindObjectOfType<Human>();
        // this client's human sends its armature's position, rotation and velocity, then the neck pitch
        object[] sent = PhotonHost.Serialized(me.phoView.viewID);
        Assert.True(Vector3.Distance(me.body.main.position, (Vector3)sent[0]) < 0.1f);
        Assert.True(Quaternion.Angle(me.body.main.rotation, (Quaternion)sent[1]) < 1);
        Assert.IsType<Vector3>(sent[2]);
        Assert.IsType<float>(sent[3]);

        // another player's human follows its owner's stream
        PhotonHost.AddRemotePlayer("ann");
        EngineHost.Step();
        GameObject ann = PhotonHost.RemoteInstantiate("ann", "Humans/Human", new Vector3(0, 1, 10), Quaternion.identity);
        Rigidbody body = ann.GetComponent<Human>().body.main;
        // before her first update it stays where it came in, upright
        Vector3 came = body.position;
        Quaternion upright = body.rotation;
        EngineHost.Run(0.2f);
        Assert.True(Vector3.Distance(came, body.position) < 0.5f && Quaternion.Angle(upright, body.rotation) < 1);
        Quaternion turned = Quaternion.Euler(-90, 90, 0);
        PhotonHost.RemoteSerialize(View(ann), new Vector3(5, 1, 10), turned, new Vector3(3, 0, 0), 30f, Quaternion.identity);
        EngineHost.Run(0.5f);
        Assert.InRange(body.position.x, 4.5f, 6.5f);
        Assert.Equal(new Vector3(3, 0, 0), body.velocity);
        Assert.True(Quaternion.Angle(turned, body.rotation) < 10);
        Assert.Equal(30f, ann.GetComponent<MouseLook>().neck.spring.targetPosition);

        // a loose item follows its owner's stream, and stops once a hand here holds it
        GameObject bat = PhotonHost.RemoteInstantiate("ann", "Items/Bat", new Vector3(0, 1, 30), Quaternion.identity);
        Vector3 near = me.body.main.position + Vector3.forward;
        PhotonHost.RemoteSerialize(View(bat), near, Quaternion.identity);
        EngineHost.Run(0.6f);
        Assert.True(Vector3.Distance(near, bat.transform.position) < 1);
        Game.Key(KeyCode.Alpha2, true);
        Game.Key(KeyCode.Alpha2, false);
        PhotonHost.RemoteSerialize(View(bat), new Vector3(50, 1, 50), Quaternion.identity);
        EngineHost.Run(0.3f);
        Assert.Equal(me.rightHandHolder, bat.transform.parent);
        Assert.True(Vector3.Distance(me.rightHandHolder.position, bat.transform.position) < 0.01f);

        // a remote baby, updating a frame before its AddSquadMember arrives, re-synced to where its
        // owner has it, inside the stream's 1-unit dead zone
        GameObject alpha = PhotonHost.RemoteInstantiate("ann", "Animals/Gorilla", new Vector3(-20, 1, 40), Quaternion.identity);
        GameObject theirs = PhotonHost.RemoteInstantiate("ann", "Animals/SquadGorilla", new Vector3(-20, 1, 45), Quaternion.identity);
        EngineHost.Step();
        Rigidbody baby = theirs.GetComponent<SquadMovement>().main;
        PhotonHost.RemoteRpc("ann", View(alpha), "AddSquadMember", View(theirs));
        PhotonHost.RemoteSerialize(View(theirs), baby.position, baby.rotation, Vector3.zero);
        Vector3 spot = baby.position + new Vector3(0.8f, 0, 0);
        PhotonHost.RemoteRpc("ann", View(theirs), "RPCSync", spot);
        EngineHost.Run(0.4f);
        Assert.Equal(spot.x, baby.position.x, 1);
    }
}
