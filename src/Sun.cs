using UnityEngine;

public class Sun : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
		
	}
    /// <summary>
    /// A PlayerPrefs value of 1 turns this light off; any other value, including unset, turns it
    /// on.
    /// </summary>
    public void ToggleLight()
    {
        //If low fps, disable lighting
        if (PlayerPrefs.GetInt("UseLowQualityLighting") ==1)
            GetComponent<Light>().enabled = false;
        else
        {
            GetComponent<Light>().enabled = true;
        }
	}
}
