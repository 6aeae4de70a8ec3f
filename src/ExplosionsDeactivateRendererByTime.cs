/*
 * On each enable the renderer is shown, then hidden again TimeDelay seconds later.
 */
using UnityEngine;

public class ExplosionsDeactivateRendererByTime : MonoBehaviour 
{
	public float TimeDelay = 1.0f;
	
	private Renderer rend;

	private void Awake ()
	{
		rend = GetComponent<Renderer>();
	}

	private void DeactivateRenderer()
	{
		rend.enabled = false;		
	}
	
	private void OnEnable()
	{
		// The renderer is found in Awake, so it must already be set when OnEnable runs.
		rend.enabled = true;		
		Invoke("DeactivateRenderer", TimeDelay);
	}
}
