using UnityEngine;

/// <summary>
/// Checks ownership each frame but does nothing else.
/// </summary>
public class MovementSync : Photon.MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{

	
	}
	
	// Update is called once per frame
	void Update()
	{
		if(photonView.isMine)
		{
		}
	}
}
