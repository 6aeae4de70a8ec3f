/*
 * Each object picks one random sound profile. It plays a random clip from it at start and whenever
 * a character enters the trigger, and keeps the profile's last clip for PlayKeySound.
 */
using System.Collections;
using UnityEngine;

public class TalkingEffect : MonoBehaviour {
	[System.Serializable]
	public class SoundProfile {
		public AudioClip[] sounds;	
	}
	public SoundProfile[]	soundProfiles;
	int curProfile;
	AudioSource aud;
	// Use this for initialization
	void Start () {
		aud = GetComponent<AudioSource>();
		curProfile = Random.Range(0, soundProfiles.Length);
		StartCoroutine(Talk());
	}

	IEnumerator Talk () {
		// Waits for any current clip to finish rather than interrupting it.
		while(aud.isPlaying) {
			yield return null;
		}
		// The integer max is exclusive and is set to Length-1, so the last clip is never chosen
		// here.
		aud.clip = soundProfiles[curProfile].sounds[Random.Range(0,soundProfiles[curProfile].sounds.Length-1)];
		aud.Play();
	}

	void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag == "Character"){
			StartCoroutine(Talk());
		}
	}

	public void Stop(){
		StopAllCoroutines();
		aud.Stop();
	}

	public void PlayKeySound(){
		aud.clip = soundProfiles[curProfile].sounds[soundProfiles[curProfile].sounds.Length-1];
		aud.Play();
	}
}
