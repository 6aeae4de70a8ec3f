using UnityEngine;

public class TriggerEnterWin : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
    /// <summary>
    /// Entering this trigger has no effect.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
    }
}
