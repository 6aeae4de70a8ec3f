/*
 * A networked trap that arms one second after spawning. When a character touches it, it tells
 * every client to snap the jaws shut and lock that character's foot at the trap. Only the owner
 * can set it off once it is armed, unless it is a test trap.
 */
using UnityEngine;
using System.Collections;

public class BearTrap : MonoBehaviour {
	public Transform	leftClamp;
	public Transform 	rightClamp;
	
	public PhotonView	phoView;

	public bool isTestTrap;
	public bool isMine;
	/// <summary>
	/// Starts true so nothing can trigger the trap before SetActive arms it.
	/// </summary>
	bool clamped = true;
	void Start () {
		StartCoroutine(SetActive());
	}


	void Update () {
	}

	[PunRPC]
	public void RPCclamp(int id){
		clamped = true;
		StartCoroutine(Clamp());
		GameObject boi = PhotonView.Find(id).gameObject;
		if(boi.GetComponent<LegMovement>()){
			boi.GetComponent<LegMovement>().LockFoot(transform.position);
		} else {
			boi.GetComponent<SquadMovement>().LockFoot(transform.position);
		}
	}

	IEnumerator Clamp(){
		float timer = 0;
		while(timer < 0.1f){
			timer += Time.deltaTime;
			// timer*10 reaches 1 at 0.1s, so the jaws turn to plus and minus 60 degrees of yaw
			// within a tenth of a second.
			leftClamp.localEulerAngles = Vector3.Lerp(Vector3.zero, new Vector3(0,-60,0), timer * 10);
			rightClamp.localEulerAngles = Vector3.Lerp(Vector3.zero, new Vector3(0,60,0), timer * 10);
			yield return null;
		}
	}
	IEnumerator SetActive(){
		yield return new WaitForSeconds(1f);
		clamped = false;
		GetComponent<Rigidbody>().isKinematic = true;
		if(phoView.isMine){
			// The owner broadcasts the settled position so every client places the trap in the
			// same spot.
			phoView.RPC("SyncPos", PhotonTargets.All, transform.position);
		}
	}
	void OnTriggerEnter(Collider other){
		if(other.tag == "Character"){
			if((!clamped && isMine) || isTestTrap){
				phoView.RPC("RPCclamp", PhotonTargets.All,other.transform.root.GetComponent<PhotonView>().viewID);
			}
		}
	}
	
	[PunRPC]
	public void SyncPos(Vector3 pos){transform.position = pos;}
}
