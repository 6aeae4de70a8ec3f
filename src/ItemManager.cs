/*
 * Scatters items over three tiers of spawn points in SpawnItems, which can also be called as an
 * RPC. One key goes first to a random tier, then each tier receives a random number of drops,
 * mostly from its own item pool and on rarer rolls from the other two pools. Each drop removes its
 * point from the tier's list, so no point is picked twice in one call. A tier1 item whose Item
 * TYPE is FOOT is spawned twice at the same point. Prefabs load by name under Items/, 2 units
 * above the point.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemManager : MonoBehaviour {

	public static ItemManager instance = null;

	public GameObject key;
	public Transform [] tier1Spawns;
	public Transform [] tier2Spawns;
	public Transform [] tier3Spawns;

	public GameObject [] tier1Items;
	public GameObject [] tier2Items;
	public GameObject [] tier3Items;

	List<Transform> tier1 = new List<Transform>();
	List<Transform> tier2 = new List<Transform>();
	List<Transform> tier3 = new List<Transform>();

	PhotonView phoView;

	int count = 0;

	void Start () {
		if (instance == null) {
			instance = this;
		} else {
			DestroyImmediate (gameObject);
		}

		// The lists are built once here and only shrink; they are not refilled, so a second
		// SpawnItems call draws from the leftover points.
		tier1 = new List<Transform>(tier1Spawns);
		tier2 = new List<Transform>(tier2Spawns);
		tier3 = new List<Transform>(tier3Spawns);
		phoView = GetComponent<PhotonView>();
	}

	[PunRPC]
	public void SpawnItems () {

		// The key lands in tier1 below 0.33, in tier2 below 0.66 and in tier3 otherwise, about a
		// third each.
		float chance = Random.value * 1f;


		if (chance < 0.33f) {
			int random = Random.Range (0, tier1.Count);
			PhotonNetwork.Instantiate ("Items/" + key.name, tier1 [random].position + Vector3.up * 2f, Quaternion.identity, 0);
			tier1.RemoveAt (random);
		} else if (chance < 0.66f) {
			int random = Random.Range (0, tier2.Count);
			PhotonNetwork.Instantiate ("Items/" + key.name, tier2 [random].position + Vector3.up * 2f, Quaternion.identity, 0);
			tier2.RemoveAt (random);
		} else {
			int random = Random.Range (0, tier3.Count);
			PhotonNetwork.Instantiate ("Items/" + key.name, tier3 [random].position + Vector3.up * 2f, Quaternion.identity, 0);
			tier3.RemoveAt (random);
		}

		// Random.Range(0, 10) yields 0 to 9, so tier1 gets 20 to 29 drops; tier1 must still hold
		// that many points after the key, since each drop removes one.
		int count = Random.Range (0, 10);
		for (int i = 0; i < 20 + count; i++) {
			int randomIndex = Random.Range (0, tier1.Count);
			float random = Random.value;
			// Rolls split as 85% tier1 items, 12.5% tier2 items (0.85 to 0.975) and 2.5% tier3
			// items; every tier1 point still gets a tier1 position.
			if (random < 0.85f) { // common
				int randomItem = Random.Range (0, tier1Items.Length);
				PhotonNetwork.Instantiate ("Items/" + tier1Items [randomItem].name, tier1 [randomIndex].position + Vector3.up * 2f, Quaternion.identity, 0);
				if (tier1Items [randomItem].GetComponent<Item> () && tier1Items [randomItem].GetComponent<Item> ().TYPE == "FOOT") {
					PhotonNetwork.Instantiate ("Items/" + tier1Items [randomItem].name, tier1 [randomIndex].position + Vector3.up * 2f, Quaternion.identity, 0);
				}
			} else if (random >= 0.85f && random < 0.975f) { // medium
				int randomItem = Random.Range (0, tier2Items.Length);
				PhotonNetwork.Instantiate ("Items/" + tier2Items [randomItem].name, tier1 [randomIndex].position + Vector3.up * 2f, Quaternion.identity, 0);
			} else if (random >= 0.975f) { // rare
				int randomItem = Random.Range (0, tier3Items.Length);
				PhotonNetwork.Instantiate ("Items/" + tier3Items [randomItem].name, tier1 [randomIndex].position + Vector3.up * 2f, Quaternion.identity, 0);
			}
			// The point is removed whatever the roll, so each iteration uses up exactly one point.
			tier1.RemoveAt (randomIndex);
		}

		// tier2 gets 8 to 15 drops: 85% tier2 items, 10% tier3 items and 5% tier1 items.
		count = Random.Range (0, 8);
		for (int i = 0; i < 8 + count; i++) {
			int randomIndex = Random.Range (0, tier2.Count);
			float random = Random.value;
			if (random < 0.85f) {
				int randomItem = Random.Range (0, tier2Items.Length);
				PhotonNetwork.Instantiate ("Items/" + tier2Items [randomItem].name, tier2 [randomIndex].position + Vector3.up * 2f, Quaternion.identity, 0);
			} else if (random >= 0.85f && random < 0.95f) {
				int randomItem = Random.Range (0, tier3Items.Length);
				PhotonNetwork.Instantiate ("Items/" + tier3Items [randomItem].name, tier2 [randomIndex].position + Vector3.up * 2f, Quaternion.identity, 0);
			} else if (random >= 0.95f) {
				int randomItem = Random.Range (0, tier1Items.Length);
				PhotonNetwork.Instantiate ("Items/" + tier1Items [randomItem].name, tier2 [randomIndex].position + Vector3.up * 2f, Quaternion.identity, 0);
				if (tier1Items [randomItem].GetComponent<Item> () && tier1Items [randomItem].GetComponent<Item> ().TYPE == "FOOT") {
					PhotonNetwork.Instantiate ("Items/" + tier1Items [randomItem].name, tier2 [randomIndex].position + Vector3.up * 2f, Quaternion.identity, 0);
				}
			}
			tier2.RemoveAt (randomIndex);
		}

		// tier3 gets 4 to 8 drops: 85% tier3 items, 10% tier2 items and 5% tier1 items.
		count = Random.Range (0, 5);
		for (int i = 0; i < 4 + count; i++) {
			int randomIndex = Random.Range (0, tier3.Count);
			float random = Random.value;
			if (random < 0.85f) {
				int randomItem = Random.Range (0, tier3Items.Length);
				PhotonNetwork.Instantiate ("Items/" + tier3Items [randomItem].name, tier3 [randomIndex].position + Vector3.up * 2f, Quaternion.identity, 0);
			} else if (random >= 0.85f && random < 0.95f) {
				int randomItem = Random.Range (0, tier2Items.Length);
				PhotonNetwork.Instantiate ("Items/" + tier2Items [randomItem].name, tier3 [randomIndex].position + Vector3.up * 2f, Quaternion.identity, 0);
			} else if (random >= 0.95f) {
				int randomItem = Random.Range (0, tier1Items.Length);
				PhotonNetwork.Instantiate ("Items/" + tier1Items [randomItem].name, tier3 [randomIndex].position + Vector3.up * 2f, Quaternion.identity, 0);
				if (tier1Items [randomItem].GetComponent<Item> () && tier1Items [randomItem].GetComponent<Item> ().TYPE == "FOOT") {
					PhotonNetwork.Instantiate ("Items/" + tier1Items [randomItem].name, tier3 [randomIndex].position + Vector3.up * 2f, Quaternion.identity, 0);
				}
			}
			tier3.RemoveAt (randomIndex);
		}
	}

  public void ResetMe () {

  }
}
