// Stand-in for Photon PUN classic (PUN 1.x) and the Photon server: PhotonView, the networked identity of a GameObject.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
	int id;
	internal int ownerId;

	// The components whose OnPhotonSerializeView is called (the inspector's list). When empty, every
	// script of this GameObject that declares OnPhotonSerializeView is observed.
	public List<Component> ObservedComponents = new List<Component>();

	// As in PUN, setting the ID also sets the owner: actor = viewID / 1000 (0 = scene view).
	public int viewID
	{
		get { return id; }
		set { id = value; ownerId = value / PhotonNetwork.MAX_VIEW_IDS; }
	}

	public PhotonPlayer owner { get { return PhotonPlayer.Find(ownerId); } }
	public bool isSceneView { get { return ownerId == 0; } }
	// As in PUN 1.x: the owner is in the room; a scene view or one whose owner left is the master's.
	public bool isOwnerActive { get { return ownerId != 0 && owner != null; } }
	public bool isMine
	{
		get { return (ownerId != 0 && ownerId == PhotonNetwork.player.ID) || (!isOwnerActive && PhotonNetwork.isMasterClient); }
	}

	void Awake()
	{
		if (id == 0 && !PhotonNetwork.instantiating) viewID = PhotonNetwork.FreeViewID(0);
		PhotonNetwork.Register(this);
	}

	// Ownership changes at once (takeover).
	public void RequestOwnership() { ownerId = PhotonNetwork.player.ID; }

	public static PhotonView Find(int viewID) { return PhotonNetwork.FindView(viewID); }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.SendRpc(this, methodName, target, null, parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		if (targetPlayer == null) { Debug.LogWarning("RPC \"" + methodName + "\" not sent: the target player is null."); return; }
		PhotonNetwork.SendRpc(this, methodName, PhotonTargets.Others, targetPlayer, parameters);
	}

	public override string ToString() { return "View (" + id + ") " + (this ? gameObject.name : "destroyed") + (isSceneView ? " (scene)" : ""); }
}
