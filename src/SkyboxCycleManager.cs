using UnityEngine;

// Runs the day/night cycle: CycleProgress goes 0-100 (50 is noon) and wraps.
// Sits on the network manager's object, so it survives scene loads with it.
public class SkyboxCycleManager : MonoBehaviour {

	public float CycleProgress = 50f;
	// Seconds one whole cycle takes
	public float cycleLength = 300f;
	// Progress at which night falls
	public float nightTime = 80f;
	// Once set, the cycle stops when night falls
	public bool stopAtNight;
	// Storm effects (rain, clouds), switched off by StormOff
	public GameObject storm;

	void Update () {
		float next = CycleProgress + 100f * Time.deltaTime / cycleLength;
		if (stopAtNight && CycleProgress <= nightTime && next >= nightTime) {
			next = nightTime;
		}
		CycleProgress = next % 100f;
	}

	public void StormOff () {
		if (storm) {
			storm.SetActive (false);
		}
	}
}
