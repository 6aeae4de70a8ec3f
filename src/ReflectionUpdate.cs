using UnityEngine;

public class ReflectionUpdate : MonoBehaviour {

	ReflectionProbe probe;

	public float updateTime;
	float timer;


	// Use this for initialization
	void Start () {
		probe = GetComponent<ReflectionProbe> ();
		probe.RenderProbe ();
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		// Refreshes the probe and ambient lighting every updateTime seconds; resetting to 0 drops
		// the overshoot.
		if (timer > updateTime) {
			probe.RenderProbe ();
			DynamicGI.UpdateEnvironment ();
			timer = 0;
		}
	}
}
