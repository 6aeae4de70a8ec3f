using UnityEngine;

/// <summary>
/// View anchor of a character, followed by the spectate camera. On the owner whereToChild is
/// turned with the owner's camera and its rotation is sent; remote copies turn it the same way.
/// It must be one of the observed components of the PhotonView on the character's root.
/// </summary>
public class SyncCameraRot : MonoBehaviour
{
	public Transform whereToChild;
	// The owner's camera; when empty, whereToChild is taken as already turned with it
	public Transform cam;
	PhotonView phoView;
	Quaternion syncRot;

	void Start()
	{
		phoView = transform.root.GetComponent<PhotonView>();
		syncRot = whereToChild.rotation;
	}

	void LateUpdate()
	{
		if (phoView.isMine)
		{
			if (cam)
				whereToChild.rotation = cam.rotation;
		}
		else
			whereToChild.rotation = Quaternion.Slerp(whereToChild.rotation, syncRot, Time.deltaTime * 10);
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
			stream.SendNext(whereToChild.rotation);
		else
			syncRot = (Quaternion)stream.ReceiveNext();
	}
}
