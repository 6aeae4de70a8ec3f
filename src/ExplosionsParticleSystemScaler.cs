/*
 * Runs in edit mode too, and records the starting particlesScale in oldScale at Start.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ExplosionsParticleSystemScaler : MonoBehaviour 
{
	public float particlesScale = 1.0f;

	private float oldScale;	

	private void Start()
	{
		oldScale = particlesScale;
	}

	private void Update()
	{	
	}
}
