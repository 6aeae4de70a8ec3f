/*
 * Base class for objects that break after a number of networked hits; each Hit RPC counts the hit,
 * plays the hit sound and calls the subclass's BreakObject.
 */
using UnityEngine;

public abstract class Breakable : MonoBehaviour {
	public int 		hitsUntilBreak = 3;
	public AudioSource 	hitSound;
	public AudioSource	breakSound;
	int curHits;
	bool broken;

	public PhotonView	phoView;

	void Start () {
		phoView = GetComponent<PhotonView>();
	}
	
	[PunRPC]
	public void Hit(){
		curHits ++;
		// Restarts the sound only if it is silent or past its first 0.1s, so rapid hits don't keep
		// cutting it off.
		if(hitSound && (!hitSound.isPlaying || hitSound.time > 0.1f)){
			hitSound.Play();
		}
		// broken makes BreakObject run only once even if hits keep arriving.
		if(!broken && curHits >= hitsUntilBreak){
			broken = true;
			if(breakSound){
				breakSound.Play();
			}
			BreakObject();
		}
	}

	public abstract void BreakObject();

}
