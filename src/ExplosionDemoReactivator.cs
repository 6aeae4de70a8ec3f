/*
 * Every TimeDelayToReactivate seconds, starting at once, this object and all its child objects are
 * switched off and on again, which replays the effect.
 */
using UnityEngine;

public class ExplosionDemoReactivator : MonoBehaviour
{
	public float TimeDelayToReactivate = 3;

	void Start()
	{
		InvokeRepeating("Reactivate", 0, TimeDelayToReactivate);
	}
	void Reactivate()
	{
		var particles = GetComponentsInChildren<Transform>();
		foreach (var particle in particles)
        {
            // The object is turned off first so that the next SetActive(true) counts as a fresh
            // enable on each child.
            particle.gameObject.SetActive(false);
			particle.gameObject.SetActive(true);
        }
        
	}
}
