// Stand-in for Photon PUN classic (PUN 1.x) and the Photon server: the host's controls, which play the server
// and the other clients (remote players, their rooms, properties, RPCs and synced views).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// Something this client sent that reaches other players: an RPC, an instantiation or DestroyAll.
public class SentMessage
{
	public readonly string Kind;      // "RPC", "Instantiate" or "DestroyAll"
	public readonly int ViewID;       // the RPC's view, or the first view of the instantiated object
	public readonly string Method;    // the RPC's method, or the instantiated prefab name
	public readonly PhotonTargets Target;
	public readonly PhotonPlayer Player;  // the target player of RPC(name, player, ...), else null
	public readonly object[] Args;    // the RPC's arguments, or the position and rotation

	public SentMessage(string kind, int viewID, string method, PhotonTargets target, PhotonPlayer player, object[] args)
	{
		Kind = kind; ViewID = viewID; Method = method; Target = target; Player = player; Args = args;
	}

	public override string ToString()
	{
		return Kind + " " + ViewID + " " + Method + " -> " + (Player != null ? Player.name : Target.ToString()) + " (" + string.Join(", ", Array.ConvertAll(Args, a => a == null ? "null" : a.ToString())) + ")";
	}
}

public static class PhotonHost
{
	public static bool FailNextConnect;
	public static readonly List<SentMessage> Sent = new List<SentMessage>();

	// Back to a fresh server and a disconnected client (also on EngineHost.Resetting).
	public static void Reset()
	{
		FailNextConnect = false;
		Sent.Clear();
		PhotonNetwork.ResetState();
	}

	// The server drops the connection: OnDisconnectedFromPhoton at the next frame.
	public static void Disconnect() { PhotonNetwork.incoming.Enqueue(PhotonNetwork.Dropped); }

	// Another client's player joins this client's room: OnPhotonPlayerConnected at the next frame.
	public static PhotonPlayer AddRemotePlayer(string name)
	{
		Room room = PhotonNetwork.room;
		if (room == null) throw new InvalidOperationException("AddRemotePlayer: this client is not in a room.");
		PhotonPlayer p = new PhotonPlayer(false, room.nextActor++, name);
		p.room = room;   // listed in the room's players when the join event arrives
		PhotonNetwork.remotes.Add(p);
		PhotonNetwork.incoming.Enqueue(() =>
		{
			if (!PhotonNetwork.remotes.Contains(p)) return;
			room.players.Add(p);
			if (PhotonNetwork.room == room) PhotonNetwork.Callback("OnPhotonPlayerConnected", p);
		});
		return p;
	}

	// That player leaves (OnMasterClientSwitched first when it was the master, then OnPhotonPlayerDisconnected).
	public static void RemoveRemotePlayer(string name)
	{
		PhotonPlayer p = Find(name);
		PhotonNetwork.remotes.Remove(p);
		Room room = p.room;
		PhotonNetwork.incoming.Enqueue(() =>
		{
			PhotonPlayer master = room.RemovePlayer(p);
			if (room.players.Count == 0) PhotonNetwork.rooms.Remove(room);
			if (PhotonNetwork.room != room) { PhotonNetwork.RoomListChanged(room.lobby); return; }
			if (master != null) PhotonNetwork.Callback("OnMasterClientSwitched", master);
			PhotonNetwork.Callback("OnPhotonPlayerDisconnected", p);
		});
	}

	// Another client's player by name (in this client's room or in a room of their own).
	public static PhotonPlayer Remote(string name) { return PhotonNetwork.remotes.Find(p => p.name == name); }

	static PhotonPlayer Find(string name)
	{
		PhotonPlayer p = Remote(name);
		if (p == null) throw new ArgumentException("No remote player named " + name);
		return p;
	}

	// That player sets its own properties (merged; null removes); this client hears of it at the next frame.
	public static void SetRemoteProperties(string name, Hashtable props)
	{
		PhotonPlayer p = Find(name);
		PhotonNetwork.incoming.Enqueue(() =>
		{
			p.customProperties.Merge(props);
			if (PhotonNetwork.room != null && PhotonNetwork.room == p.room)
				PhotonNetwork.Callback("OnPhotonPlayerPropertiesChanged", (object)new object[] { p, props });
		});
	}

	// An RPC from that player to this client, run at the next frame.
	public static void RemoteRpc(string name, int viewID, string method, params object[] args)
	{
		PhotonPlayer p = Find(name);
		args = args ?? new object[0];
		PhotonNetwork.incoming.Enqueue(() =>
		{
			if (PhotonNetwork.room == null || PhotonNetwork.room != p.room) return;
			PhotonNetwork.Execute(PhotonView.Find(viewID), method, args);
		});
	}

	// What the owner of that view last wrote in OnPhotonSerializeView (this client's views, or RemoteSerialize's).
	public static object[] Serialized(int viewID)
	{
		object[] values;
		return PhotonNetwork.serialized.TryGetValue(viewID, out values) ? values : null;
	}

	// The remote owner of that view sends its stream: this client's copy reads the values at the next frame.
	public static void RemoteSerialize(int viewID, params object[] values)
	{
		PhotonNetwork.incoming.Enqueue(() => PhotonNetwork.ReceiveSerialized(viewID, values));
	}

	// That player instantiates a prefab: this client's copy, with views owned by that player (at once).
	public static GameObject RemoteInstantiate(string name, string prefabName, Vector3 position, Quaternion rotation)
	{
		return PhotonNetwork.Spawn(Find(name), prefabName, position, rotation);
	}

	// Another client makes a room in a lobby: it is the room's master and only player.
	public static void CreateRemoteRoom(string ownerName, string roomName, string lobbyName, RoomOptions options)
	{
		TypedLobby lobby = new TypedLobby(lobbyName, LobbyType.Default);
		Room room = new Room(roomName, options, lobby);
		PhotonPlayer owner = new PhotonPlayer(false, -1, ownerName);
		room.AddPlayer(owner);
		PhotonNetwork.rooms.Add(room);
		PhotonNetwork.remotes.Add(owner);
		PhotonNetwork.RoomListChanged(lobby);
	}
}
