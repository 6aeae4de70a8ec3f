using UnityEngine;

/// <summary>
/// Keeps a loose item in the same place on every client: the owner of the item's PhotonView
/// sends position and rotation, the other copies follow. Item turns it off while a hand holds the
/// item. It must be one of the PhotonView's observed components.
/// </summary>
[RequireComponent(typeof(PhotonView))]
public class PositionSync : Photon.MonoBehaviour
{
	Vector3 syncPos;
	Quaternion syncRot;

	// Starts from where the item is, so a stale target from before it was held is dropped
	void OnEnable()
	{
		syncPos = transform.position;
		syncRot = transform.rotation;
	}

	void Update()
	{
		// The owner keeps the target on itself, so it has no stale target if ownership moves away
		if (photonView.isMine)
		{
			syncPos = transform.position;
			syncRot = transform.rotation;
		}
		else
		{
			transform.position = Vector3.Lerp(transform.position, syncPos, Time.deltaTime * 10);
			transform.rotation = Quaternion.Slerp(transform.rotation, syncRot, Time.deltaTime * 10);
		}
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
		}
		else
		{
			syncPos = (Vector3)stream.ReceiveNext();
			syncRot = (Quaternion)stream.ReceiveNext();
		}
	}
}
