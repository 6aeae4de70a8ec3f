/*
 * Spawns the local player's human from the first humans entry at a random child of
 * humanSpawnPositions and hands it to local control; a single static instance is kept.
 */
using UnityEngine;

public class HumanManager : MonoBehaviour {

	public static HumanManager instance = null;

	public string [] humans;

	public Transform humanSpawnPositions;

	public bool isPlayer = false;

	int count = 0;

	void Awake () {
		if (instance == null) {
			instance = this;
		} else {
			DestroyImmediate (gameObject);
		}
	}

	public void SpawnHuman () {
		foreach (Transform t in humanSpawnPositions) {
			count ++;
		}

		isPlayer = true;
		GameObject human = PhotonNetwork.Instantiate ("Humans/" + humans [0], humanSpawnPositions.GetChild (Random.Range (0, count)).position, Quaternion.identity, 0);
    human.GetComponent<Human> ().ControlHuman ();
	}

  public void ResetMe () {
    isPlayer = false;
  }
}
