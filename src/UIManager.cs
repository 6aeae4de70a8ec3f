using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {

	public static UIManager instance = null;

	public Text visionText;

	// Use this for initialization
	void Start () {
		//if this is the first instance -- make it the Singleton
		if(instance == null)
		{
			instance = this;
		}
		else if(instance != null)
		{
			// Later copies destroy their whole GameObject, leaving the first one started as
			// instance.
			Destroy(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void SetVisionText(string t){
		visionText.text = t;
	}
}
