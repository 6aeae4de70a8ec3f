// Stand-in for Photon PUN classic (PUN 1.x) and the Photon server: the value types, players, rooms and lobbies.
using System;
using System.Collections;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	// Photon's Hashtable: reading a missing key gives null.
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object v; return key != null && TryGetValue(key, out v) ? v : null; }
			set { base[key] = value; }
		}

		// Merges props into this table; a null value removes the key.
		internal void Merge(IDictionary<object, object> props)
		{
			if (props == null) return;
			foreach (var kv in props)
			{
				if (kv.Value == null) Remove(kv.Key);
				else base[kv.Key] = kv.Value;
			}
		}
	}
}

/// <summary>
/// Only Default here; PUN also defines SqlLobby and AsyncRandomLobby.
/// </summary>
public enum LobbyType : byte { Default = 0 }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

/// <summary>
/// Empty in this stub; PUN's PhotonMessageInfo carries the sender, the view and the send time.
/// </summary>
public struct PhotonMessageInfo { }

public class TypedLobby
{
	public string Name;
	public LobbyType Type;

	public TypedLobby() { Name = ""; }
	public TypedLobby(string name, LobbyType type) { Name = name ?? ""; Type = type; }

	internal bool Same(TypedLobby other) { return other != null && other.Name == Name && other.Type == Type; }
	public override string ToString() { return "lobby '" + Name + "'[" + Type + "]"; }
}

public class RoomOptions
{
	public byte MaxPlayers;
	public ExitGames.Client.Photon.Hashtable CustomRoomProperties;
	public string[] CustomRoomPropertiesForLobby;
	public bool IsVisible { get; set; } = true;
	public bool IsOpen { get; set; } = true;
}

public class PhotonPlayer
{
	public readonly bool isLocal;
	public int ID { get; internal set; }
	string nick;
	internal Room room;   // the room this player is in (server side)
	public ExitGames.Client.Photon.Hashtable customProperties { get; internal set; } = new ExitGames.Client.Photon.Hashtable();

	internal PhotonPlayer(bool isLocal, int id, string name) { this.isLocal = isLocal; ID = id; nick = name; }

	public string name
	{
		get { return nick; }
		set
		{
			if (!isLocal) { UnityEngine.Debug.LogWarning("Error: Cannot change the name of a remote player!"); return; }
			nick = value;
		}
	}

	public bool isMasterClient { get { return room != null && room.masterId == ID; } }

	// Merges the properties (a null value removes the key); with expected values set, only when they all match.
	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet, ExitGames.Client.Photon.Hashtable expectedValues = null, bool webForward = false)
	{
		// Unlike PUN, which with expected values leaves local properties unchanged until the
		// server answers and then calls OnPhotonPlayerPropertiesChanged, this stub checks and
		// merges at once, raises no callback and ignores webForward.
		if (!Room.Expected(customProperties, expectedValues)) return;
		customProperties.Merge(propertiesToSet);
	}

	public static PhotonPlayer Find(int ID)
	{
		foreach (PhotonPlayer p in PhotonNetwork.playerList) if (p.ID == ID) return p;
		return null;
	}

	public override bool Equals(object obj) { PhotonPlayer p = obj as PhotonPlayer; return p != null && p.ID == ID; }
	public override int GetHashCode() { return ID; }
	public override string ToString() { return "#" + ID.ToString("00") + " '" + nick + "'" + (isMasterClient ? "(master)" : ""); }
}

// A room as the lobby lists it: only its lobby-listed properties.
public class RoomInfo
{
	internal int count;
	public string name { get; internal set; }
	public virtual int playerCount { get { return count; } }
	public byte maxPlayers { get; internal set; }
	internal bool open = true, visible = true;
	public ExitGames.Client.Photon.Hashtable customProperties { get; internal set; } = new ExitGames.Client.Photon.Hashtable();
	public override string ToString() { return "Room: '" + name + "' " + playerCount + "/" + maxPlayers; }
}

// A room on the server; PhotonNetwork.room is the one the local client is in.
public class Room : RoomInfo
{
	internal TypedLobby lobby;
	internal string[] lobbyProps = new string[0];
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal int masterId;
	internal int nextActor = 1;

	internal Room(string name, RoomOptions o, TypedLobby lobby)
	{
		this.name = name;
		this.lobby = lobby;
		o = o ?? new RoomOptions();
		maxPlayers = o.MaxPlayers;
		open = o.IsOpen;
		visible = o.IsVisible;
		customProperties.Merge(o.CustomRoomProperties);
		if (o.CustomRoomPropertiesForLobby != null) lobbyProps = (string[])o.CustomRoomPropertiesForLobby.Clone();
	}

	public override int playerCount { get { return players.Count; } }
	internal bool Full { get { return maxPlayers != 0 && players.Count >= maxPlayers; } }

	internal void AddPlayer(PhotonPlayer p)
	{
		p.ID = nextActor++;
		p.room = this;
		players.Add(p);
		if (players.Count == 1) masterId = p.ID;
	}

	// Removes the player; returns the new master when the master left and others remain.
	internal PhotonPlayer RemovePlayer(PhotonPlayer p)
	{
		players.Remove(p);
		p.room = null;
		if (masterId != p.ID || players.Count == 0) return null;
		PhotonPlayer next = players[0];
		foreach (PhotonPlayer q in players) if (q.ID < next.ID) next = q;
		masterId = next.ID;
		return next;
	}

	internal RoomInfo Listing()
	{
		RoomInfo info = new RoomInfo { name = name, count = players.Count, maxPlayers = maxPlayers, open = open, visible = visible };
		foreach (string key in lobbyProps) if (customProperties.ContainsKey(key)) info.customProperties[key] = customProperties[key];
		return info;
	}

	internal bool ListedMatch(ExitGames.Client.Photon.Hashtable expected)
	{
		if (expected == null) return true;
		foreach (var kv in expected)
			if (Array.IndexOf(lobbyProps, kv.Key as string) < 0 || !Equals(customProperties[kv.Key], kv.Value)) return false;
		return true;
	}

	internal static bool Expected(ExitGames.Client.Photon.Hashtable props, ExitGames.Client.Photon.Hashtable expected)
	{
		if (expected == null) return true;
		foreach (var kv in expected) if (!Equals(props[kv.Key], kv.Value)) return false;
		return true;
	}

	/// <summary>
	/// Merged only locally; PUN sends the change to the server and calls
	/// OnPhotonCustomRoomPropertiesChanged.
	/// </summary>
	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet) { customProperties.Merge(propertiesToSet); }
}

public class PhotonStream
{
	readonly bool write;
	internal readonly List<object> data;
	int next;

	internal PhotonStream(bool write, IEnumerable<object> incoming)
	{
		this.write = write;
		data = incoming == null ? new List<object>() : new List<object>(incoming);
	}

	public bool isWriting { get { return write; } }
	public bool isReading { get { return !write; } }
	public void SendNext(object obj) { if (write) data.Add(obj); else UnityEngine.Debug.LogWarning("SendNext on a reading stream"); }
	public object ReceiveNext()
	{
		if (write) { UnityEngine.Debug.LogWarning("ReceiveNext on a writing stream"); return null; }
		// Reading past the end gives null here, while PUN indexes its list and throws.
		return next < data.Count ? data[next++] : null;
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}
