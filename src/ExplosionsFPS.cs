/*
 * Counts frames in Update, stores the count once about a second has gone by, and draws it in the
 * top-left corner in OnGUI.
 */
using UnityEngine;

public class ExplosionsFPS : MonoBehaviour
{
	private float timeleft;
	private float fps;
	private int frames;
	private readonly GUIStyle guiStyleHeader = new GUIStyle();

	private void Awake ()
	{
		guiStyleHeader.fontSize = 14;
		guiStyleHeader.normal.textColor = new Color(1, 1, 1);
	}

	private void OnGUI ()
	{		
		GUI.Label(new Rect(0, 0, 30, 30), "FPS: " + (int) fps, guiStyleHeader);
	}

	private void Update ()
	{
		timeleft -= Time.deltaTime;
		frames++;		
		if (timeleft <= 0)		
		{			
			// timeleft starts at zero, so the first Update shows 1; after that the value is the
			// frames counted over the last second or so, e.g. 58.
			fps = frames;			
			timeleft = 1.0f;			
			frames = 0;
		}
	}
}
