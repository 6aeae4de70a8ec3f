/*
 * Scales the AudioSource's starting volume by the saved "VoiceVolume" percentage (default 100):
 * 0.8 × 50 / 100 = 0.4.
 */
using UnityEngine;

public class VoiceFX : MonoBehaviour {

	AudioSource aud;
	float initialVolume = 1f;

	void Awake()
	{
		aud = GetComponent<AudioSource> ();
		initialVolume = aud.volume;
	}

	// Use this for initialization
	void Start () {
		UpdateVolume ();
	}
	
	public void UpdateVolume()
	{
		aud.volume = initialVolume * PlayerPrefs.GetFloat ("VoiceVolume", 100) / 100;
	}
}
