// Stand-in for Photon PUN classic (PUN 1.x) and the Photon server: one local client in this process, with the
// server's rooms and lobbies held in memory. Operations are answered and callbacks delivered at the next frame
// (EngineHost.FrameStarted), by name to every active script, held while isMessageQueueRunning is false.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonNetwork
{
	internal const int MAX_VIEW_IDS = 1000;

	// Client state.
	internal static bool isConnected, insideLobby;
	internal static TypedLobby currentLobby = new TypedLobby();
	internal static Room currentRoom;
	internal static PhotonPlayer local = new PhotonPlayer(true, -1, "");
	// Server state: every room, and every other client's player.
	internal static readonly List<Room> rooms = new List<Room>();
	internal static readonly List<PhotonPlayer> remotes = new List<PhotonPlayer>();
	// Incoming messages (operation responses, events, RPCs), run at the next frame.
	internal static readonly Queue<Action> incoming = new Queue<Action>();
	internal static readonly List<PhotonView> views = new List<PhotonView>();
	internal static readonly List<GameObject> networkObjects = new List<GameObject>();
	internal static readonly Dictionary<int, object[]> serialized = new Dictionary<int, object[]>();
	static readonly Dictionary<int, int> lastViewNumber = new Dictionary<int, int>();
	internal static bool instantiating;

	// Held only: views are serialized every frame.
	public static int sendRate = 20;
	public static int sendRateOnSerialize = 10;
	public static bool autoCleanUpPlayerObjects = true;
	public static bool isMessageQueueRunning = true;

	static PhotonNetwork()
	{
		EngineHost.Resetting += PhotonHost.Reset;
		EngineHost.FrameStarted += Frame;
	}

	internal static void ResetState()
	{
		isConnected = insideLobby = instantiating = false;
		currentLobby = new TypedLobby();
		currentRoom = null;
		local = new PhotonPlayer(true, -1, "");
		rooms.Clear(); remotes.Clear(); incoming.Clear(); views.Clear(); networkObjects.Clear();
		serialized.Clear(); lastViewNumber.Clear();
		sendRate = 20; sendRateOnSerialize = 10;
		autoCleanUpPlayerObjects = true;
		isMessageQueueRunning = true;
	}

	public static bool connected { get { return isConnected; } }
	public static bool inRoom { get { return currentRoom != null; } }
	public static TypedLobby lobby { get { return currentLobby; } }
	public static Room room { get { return currentRoom; } }
	public static PhotonPlayer player { get { return local; } }
	public static bool isMasterClient { get { return local.isMasterClient; } }
	public static PhotonPlayer masterClient { get { return currentRoom == null ? null : PhotonPlayer.Find(currentRoom.masterId); } }
	public static PhotonPlayer[] playerList
	{
		get
		{
			if (currentRoom == null) return new[] { local };
			List<PhotonPlayer> list = new List<PhotonPlayer>(currentRoom.players);
			list.Sort((a, b) => a.ID.CompareTo(b.ID));
			return list.ToArray();
		}
	}
	// Players on the server: this client plus every other client's players.
	public static int countOfPlayers { get { return isConnected ? 1 + remotes.Count : 0; } }

	// ---- operations ----

	static bool Ready(string op, bool needRoom)
	{
		if (!isConnected) { Debug.LogWarning(op + " failed: not connected."); return false; }
		if (inRoom != needRoom) { Debug.LogWarning(op + " failed: " + (needRoom ? "not in a room." : "already in a room.")); return false; }
		return true;
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (isConnected) { Debug.LogWarning("ConnectUsingSettings() failed: already connected."); return false; }
		bool fail = PhotonHost.FailNextConnect;
		PhotonHost.FailNextConnect = false;
		incoming.Enqueue(() =>
		{
			if (isConnected) return;
			if (fail)
			{
				Callback("OnFailedToConnectToPhoton");
				Callback("OnDisconnectedFromPhoton");
				return;
			}
			isConnected = true;
			Callback("OnConnectedToMaster");
		});
		return true;
	}

	public static void Disconnect() { if (isConnected) incoming.Enqueue(Dropped); }

	internal static void Dropped()
	{
		if (!isConnected) return;
		if (currentRoom != null) LeaveCurrentRoom();
		insideLobby = false;
		isConnected = false;
		Callback("OnDisconnectedFromPhoton");
	}

	// Fails silently when not connected or in a room, as PUN does.
	public static bool JoinLobby(TypedLobby typedLobby)
	{
		if (!isConnected || inRoom) return false;
		incoming.Enqueue(() =>
		{
			if (!isConnected || inRoom) return;
			currentLobby = typedLobby ?? new TypedLobby();
			insideLobby = true;
			Callback("OnJoinedLobby");
			Callback("OnReceivedRoomListUpdate");
		});
		return true;
	}

	public static bool LeaveLobby()
	{
		if (!isConnected || inRoom) return false;
		incoming.Enqueue(() =>
		{
			if (!insideLobby) return;
			insideLobby = false;
			Callback("OnLeftLobby");
		});
		return true;
	}

	// The visible rooms of the lobby this client is in, as the lobby lists them.
	public static RoomInfo[] GetRoomList()
	{
		List<RoomInfo> list = new List<RoomInfo>();
		if (insideLobby)
			foreach (Room r in rooms) if (r.visible && r.lobby.Same(currentLobby)) list.Add(r.Listing());
		return list.ToArray();
	}

	internal static void RoomListChanged(TypedLobby where)
	{
		incoming.Enqueue(() => { if (insideLobby && currentLobby.Same(where)) Callback("OnReceivedRoomListUpdate"); });
	}

	public static bool JoinRandomRoom() { return JoinRandomRoom(null, 0); }

	// Joins an open, visible room of the current lobby that is not full and whose lobby-listed properties
	// equal the expected ones (and whose maxPlayers is the expected one, when not 0).
	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		if (!Ready("JoinRandomRoom", false)) return false;
		incoming.Enqueue(() =>
		{
			if (!isConnected || inRoom) return;
			foreach (Room r in rooms)
				if (r.lobby.Same(currentLobby) && r.open && r.visible && !r.Full
					&& (expectedMaxPlayers == 0 || r.maxPlayers == expectedMaxPlayers) && r.ListedMatch(expectedCustomRoomProperties))
				{
					Enter(r);
					return;
				}
			Callback("OnPhotonRandomJoinFailed", (object)new object[] { (short)32760, "No match found" });
		});
		return true;
	}

	// The local player becomes the master; a null or empty name gets a generated one.
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!Ready("CreateRoom", false)) return false;
		if (string.IsNullOrEmpty(roomName)) roomName = Guid.NewGuid().ToString();
		TypedLobby where = typedLobby ?? (insideLobby ? currentLobby : new TypedLobby());
		incoming.Enqueue(() =>
		{
			if (!isConnected || inRoom) return;
			if (rooms.Exists(r => r.name == roomName))
			{
				Callback("OnPhotonCreateRoomFailed", (object)new object[] { (short)32766, "A game with the specified id already exist." });
				return;
			}
			Room created = new Room(roomName, roomOptions, where);
			rooms.Add(created);
			Enter(created);
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!Ready("JoinRoom", false)) return false;
		incoming.Enqueue(() =>
		{
			if (!isConnected || inRoom) return;
			Room r = rooms.Find(x => x.name == roomName);
			if (r == null) Callback("OnPhotonJoinRoomFailed", (object)new object[] { (short)32758, "Game does not exist" });
			else if (!r.open || r.Full) Callback("OnPhotonJoinRoomFailed", (object)new object[] { (short)(r.open ? 32765 : 32764), r.open ? "Game full" : "Game closed" });
			else Enter(r);
		});
		return true;
	}

	// The room becomes this client's lobby; the client is no longer listed in that lobby.
	static void Enter(Room r)
	{
		bool created = r.players.Count == 0;
		r.AddPlayer(local);
		currentRoom = r;
		currentLobby = r.lobby;
		insideLobby = false;
		if (created) Callback("OnCreatedRoom");
		Callback("OnJoinedRoom");
	}

	// Back on the master server, not in any lobby (the scripts join lobbies themselves).
	public static bool LeaveRoom()
	{
		if (currentRoom == null) { Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one."); return false; }
		incoming.Enqueue(() =>
		{
			if (currentRoom == null) return;
			LeaveCurrentRoom();
			Callback("OnLeftRoom");
		});
		return true;
	}

	static void LeaveCurrentRoom()
	{
		Room r = currentRoom;
		r.RemovePlayer(local);
		if (r.players.Count == 0) rooms.Remove(r);
		currentRoom = null;
		local.ID = -1;
	}

	// ---- views, instantiation, RPCs ----

	internal static void Register(PhotonView v) { if (!views.Contains(v)) views.Add(v); }

	internal static PhotonView FindView(int viewID)
	{
		views.RemoveAll(v => v == null);
		return views.Find(v => v.viewID == viewID);
	}

	// The next view number of that actor (0 = scene) not used by a live view.
	internal static int FreeViewID(int actor)
	{
		views.RemoveAll(v => v == null);
		int n;
		lastViewNumber.TryGetValue(actor, out n);
		for (int tries = 1; tries < MAX_VIEW_IDS; tries++)
		{
			n = actor == 0 ? tries : n % (MAX_VIEW_IDS - 1) + 1;
			int id = actor * MAX_VIEW_IDS + n;
			if (!views.Exists(v => v.viewID == id)) { lastViewNumber[actor] = n; return id; }
		}
		throw new InvalidOperationException("No free view ID for actor " + actor);
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		if (!isConnected || currentRoom == null) { Debug.LogWarning("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room."); return null; }
		GameObject go = Spawn(local, prefabName, position, rotation);
		if (go != null) PhotonHost.Sent.Add(new SentMessage("Instantiate", go.GetComponentInChildren<PhotonView>(true).viewID, prefabName, PhotonTargets.Others, null, new object[] { position, rotation }));
		return go;
	}

	// Clones Resources.Load(prefabName) with fresh view IDs (actor * 1000 + n) owned by that player.
	internal static GameObject Spawn(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
	{
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null) { Debug.LogWarning("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder."); return null; }
		PhotonView[] prefabViews = prefab.GetComponentsInChildren<PhotonView>(true);
		if (prefabViews.Length == 0) { Debug.LogWarning("Failed to Instantiate prefab: " + prefabName + ". Prefab must have a PhotonView component."); return null; }
		int[] ids = new int[prefabViews.Length];
		for (int i = 0; i < ids.Length; i++) { ids[i] = FreeViewID(owner.ID); prefabViews[i].viewID = ids[i]; }
		GameObject go;
		instantiating = true;
		try { go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation); }
		finally
		{
			instantiating = false;
			foreach (PhotonView v in prefabViews) v.viewID = 0;
		}
		PhotonView[] copies = go.GetComponentsInChildren<PhotonView>(true);
		for (int i = 0; i < copies.Length && i < ids.Length; i++) { copies[i].viewID = ids[i]; Register(copies[i]); }
		networkObjects.Add(go);
		return go;
	}

	// Master only: destroys every object made by PhotonNetwork.Instantiate, of every player.
	public static void DestroyAll()
	{
		if (!isMasterClient) { Debug.LogWarning("Couldn't call DestroyAll() as only the master client is allowed to call this."); return; }
		foreach (GameObject go in networkObjects) if (go != null) UnityEngine.Object.Destroy(go);
		networkObjects.Clear();
		PhotonHost.Sent.Add(new SentMessage("DestroyAll", 0, null, PhotonTargets.Others, null, new object[0]));
	}

	// Rule: what runs on this client runs at once (All, AllBuffered, MasterClient when this client is
	// master, the local player as target), except the via-server kinds, which come back through the
	// server at the next frame. Whatever reaches other players is recorded in PhotonHost.Sent.
	internal static void SendRpc(PhotonView view, string method, PhotonTargets target, PhotonPlayer to, object[] args)
	{
		if (!isConnected) { Debug.LogWarning("Cannot send messages when not connected."); return; }
		if (currentRoom == null) { Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + method + "\" gets executed locally only, if at all."); return; }
		args = args ?? new object[0];
		bool here, later = false, away = true;
		if (to != null) { here = to.ID == local.ID; away = !here; }
		else if (target == PhotonTargets.MasterClient) { here = isMasterClient; away = !here; }
		else if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered) here = false;
		else { later = target == PhotonTargets.AllViaServer || target == PhotonTargets.AllBufferedViaServer; here = !later; }
		if (away) PhotonHost.Sent.Add(new SentMessage("RPC", view.viewID, method, target, to, args));
		if (here) Execute(view, method, args);
		if (later) incoming.Enqueue(() => Execute(view, method, args));
	}

	// Calls the [PunRPC] method of that name and argument types on every script of the view's GameObject.
	internal static void Execute(PhotonView view, string method, object[] args)
	{
		if (view == null) { Debug.LogWarning("Received RPC \"" + method + "\" for a PhotonView that does not exist."); return; }
		int found = 0;
		foreach (UnityEngine.MonoBehaviour mb in view.gameObject.GetComponents<UnityEngine.MonoBehaviour>())
		{
			MethodInfo m = FindMethod(mb.GetType(), method, args, true);
			if (m == null) continue;
			found++;
			object result = Call(mb, m, args);
			IEnumerator routine = result as IEnumerator;
			if (routine != null) mb.StartCoroutine(routine);
		}
		if (found == 0) Debug.LogWarning("PhotonView with ID " + view.viewID + " has no method \"" + method + "\" marked with [PunRPC] that takes " + args.Length + " argument(s) of those types.");
	}

	// ---- callbacks ----

	// Calls the method on every script of the active GameObjects, as Unity's SendMessage does: the one whose
	// parameters take the arguments, else a parameterless one.
	internal static void Callback(string name, params object[] args)
	{
		foreach (UnityEngine.MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
		{
			if (mb == null || !mb.gameObject.activeInHierarchy) continue;
			MethodInfo m = FindMethod(mb.GetType(), name, args, false);
			if (m == null) continue;
			try { Call(mb, m, m.GetParameters().Length == 0 ? null : args); }
			catch (Exception e) { Debug.LogException(e); }	// logged as Unity does; the rest goes on
		}
	}

	static MethodInfo FindMethod(Type t, string name, object[] args, bool rpc)
	{
		MethodInfo bare = null;
		for (; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name != name || (rpc && !Attribute.IsDefined(m, typeof(PunRPC), true))) continue;
				ParameterInfo[] ps = m.GetParameters();
				if (Fits(ps, args)) return m;
				if (!rpc && ps.Length == 0 && bare == null) bare = m;
			}
		return bare;
	}

	static bool Fits(ParameterInfo[] ps, object[] args)
	{
		if (ps.Length != args.Length) return false;
		for (int i = 0; i < ps.Length; i++)
		{
			Type p = ps[i].ParameterType;
			if (args[i] == null ? p.IsValueType && Nullable.GetUnderlyingType(p) == null : !p.IsInstanceOfType(args[i])) return false;
		}
		return true;
	}

	// Exceptions thrown by the script come out as they are, as a direct call would.
	static object Call(object target, MethodInfo m, object[] args)
	{
		try { return m.Invoke(target, args); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); return null; }
	}


	// ---- the frame ----

	// Delivers what arrived before this frame (not what arrives while delivering), then serializes views.
	static void Frame()
	{
		for (int n = incoming.Count; n > 0 && isMessageQueueRunning && incoming.Count > 0; n--)
		{
			try { incoming.Dequeue()(); }
			catch (Exception e) { Debug.LogException(e); }	// logged as Unity does; the rest goes on
		}
		if (currentRoom == null) return;
		foreach (PhotonView v in views.ToArray())
		{
			if (v == null || !v.isMine || !v.gameObject.activeInHierarchy) continue;
			List<UnityEngine.MonoBehaviour> observed = Observed(v);
			if (observed.Count == 0) continue;
			PhotonStream stream = new PhotonStream(true, null);
			try { Serialize(v, observed, stream); }
			catch (Exception e) { Debug.LogException(e); }	// logged as Unity does; the rest goes on
			serialized[v.viewID] = stream.data.ToArray();
		}
	}

	internal static void ReceiveSerialized(int viewID, object[] values)
	{
		PhotonView v = FindView(viewID);
		if (v == null || v.isMine) return;
		serialized[viewID] = values;
		Serialize(v, Observed(v), new PhotonStream(false, values));
	}

	static void Serialize(PhotonView v, List<UnityEngine.MonoBehaviour> observed, PhotonStream stream)
	{
		object[] args = { stream, new PhotonMessageInfo() };
		foreach (UnityEngine.MonoBehaviour mb in observed)
		{
			MethodInfo m = mb == null ? null : FindMethod(mb.GetType(), "OnPhotonSerializeView", args, false);
			if (m != null && m.GetParameters().Length == 2) Call(mb, m, args);
		}
	}

	static List<UnityEngine.MonoBehaviour> Observed(PhotonView v)
	{
		List<UnityEngine.MonoBehaviour> list = new List<UnityEngine.MonoBehaviour>();
		if (v.ObservedComponents != null)
			foreach (Component c in v.ObservedComponents) if (c is UnityEngine.MonoBehaviour && c != null) list.Add((UnityEngine.MonoBehaviour)c);
		if (list.Count == 0)
			foreach (UnityEngine.MonoBehaviour mb in v.gameObject.GetComponents<UnityEngine.MonoBehaviour>())
				if (FindMethod(mb.GetType(), "OnPhotonSerializeView", new object[] { new PhotonStream(true, null), new PhotonMessageInfo() }, false) != null
					&& !(mb is PhotonView)) list.Add(mb);
		return list;
	}
}
