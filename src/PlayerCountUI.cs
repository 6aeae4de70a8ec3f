/*
 * Keeps a Text label cycling between a connecting animation and the online player count.
 * ChangeText hides objectsToShow and adds a dot every half second while disconnected, restarting
 * itself after four dots; once connected it hands off to ShowCurrentPlayers, which shows the
 * objects and refreshes the count every five seconds, falling back to ChangeText when the
 * connection drops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerCountUI : MonoBehaviour {

	Text txt;
	public GameObject [] objectsToShow;

	void OnEnable () {
		txt = GetComponent<Text> ();
		StartCoroutine (ChangeText ());
	}

	IEnumerator ShowCurrentPlayers () {
		ShowObjs ();
		txt.text = PhotonNetwork.countOfPlayers.ToString () + " Players Online";
		yield return new WaitForSeconds (5.0f);
		if (!PhotonNetwork.connected) {
			StartCoroutine (ChangeText ());
		} else {
			StartCoroutine (ShowCurrentPlayers ());
		}
  }


  IEnumerator ChangeText () {
		HideObjs ();
		int count = 0;
		txt.text = "Connecting";
		while (count <= 3) {
			yield return new WaitForSeconds (.5f);
			if (!PhotonNetwork.connected) {
				txt.text += ".";
				count ++;
				if (count == 4) {
					StartCoroutine (ChangeText ());
				}
			} else {
				StartCoroutine (ShowCurrentPlayers ());
				yield break;
			}
		}
	}

	void HideObjs () {
		for (int i = 0; i < objectsToShow.Length; i++) {
			objectsToShow [i].SetActive (false);
		}
	}

	void ShowObjs () {
		for (int i = 0; i < objectsToShow.Length; i++) {
			objectsToShow [i].SetActive (true);
		}
	}
}
