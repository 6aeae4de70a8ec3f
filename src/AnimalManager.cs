/*
 * Spawns networked animals, dummies and alphas at child transforms of spawn-point parents through
 * PhotonNetwork.Instantiate, building each resource path from a folder prefix and a name. isAnimal
 * picks which animals entry the local player spawns, and only that player's own animal gets
 * ControlAnimal. When an instantiate attempt throws, each spawn method except SpawnAlphas retries
 * at a fallback position. A single static instance is kept, and ResetMe hides the selection menu
 * and clears isPlayer.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimalManager : MonoBehaviour {

	public static AnimalManager instance = null;

	public GameObject animalSelectionMenu;

	[Header("Animals")]
	public string [] animals;
	public string [] animalImageNames;
	public int isAnimal;
  public GameObject dummyObject;

	[Header("Spawn Control")]
	public Transform animalSpawnPositions;
  public Transform dummySpawnPositions;
	public FoodBowlController alphaSpawnPosition;
	public bool isPlayer = false;

	int count = 0;

	void Awake () {
		if (instance == null) {
			instance = this;
		} else {
			DestroyImmediate (gameObject);
		}
	}

	/// <summary>
	/// count is the number of spawn points, recounted on each call; an index that goes out of range
	/// falls back to the first spawn point with a 0.5 offset.
	/// </summary>
	public void SpawnAnimal () {
		count = 0;
		// Enumerating a Transform visits its direct children, so count equals the child count;
		// with 4 points, Random.Range(0, 4) picks 0 to 3 because the int overload excludes its
		// maximum.
		foreach (Transform t in animalSpawnPositions) {
			count ++;
		}

		isPlayer = true;
		GameObject animal;
		try {
			animal = PhotonNetwork.Instantiate ("Animals/" + animals [isAnimal], animalSpawnPositions.GetChild (Random.Range (0, count)).position, Quaternion.identity, 0);
		}catch {
			animal = PhotonNetwork.Instantiate ("Animals/" + animals [isAnimal], animalSpawnPositions.GetChild (0).position + new Vector3(0.5f, 0, 0.5f), Quaternion.identity, 0);
		}
    animal.GetComponent<Animal> ().ControlAnimal ();
	}

	/// <summary>
	/// Brawl spawns use the given child index; if that throws, the manager itself is moved to (50,
	/// 0, 0) and a random child offset by (0.5, 0, 0.5) is used instead.
	/// </summary>
	public void SpawnAnimalBrawl (int index) {
		isPlayer = true;
		GameObject animal;
		try {
			animal = PhotonNetwork.Instantiate ("Animals/" + animals [isAnimal], animalSpawnPositions.GetChild (index).position, Quaternion.identity, 0);
		}catch {
			transform.position = new Vector3 (50, 0, 0);
			print("spawning in outta range");
			animal = PhotonNetwork.Instantiate ("Animals/" + animals [isAnimal], animalSpawnPositions.GetChild (Random.Range (0, animalSpawnPositions.childCount)).position + new Vector3(0.5f, 0, 0.5f), Quaternion.identity, 0);
		}
		animal.GetComponent<Animal> ().ControlAnimal ();
	}

  public void SpawnDummy (int index) {
    GameObject dummy;
    try {
       dummy = PhotonNetwork.Instantiate ("Dummies/" + dummyObject.name, dummySpawnPositions.GetChild (index).position, Quaternion.identity, 0);
    } catch {
      dummy = PhotonNetwork.Instantiate ("Dummies/" + dummyObject.name, dummySpawnPositions.GetChild (Random.Range (0, dummySpawnPositions.childCount)).position + new Vector3(0.5f, 0, 0.5f), Quaternion.identity, 0);
    }
  }

	// Master only: one alpha of each kind in a ring around the food bowl, left to its AI (no ControlAnimal)
	public void SpawnAlphas () {
		for (int i = 0; i < animals.Length; i++) {
			// Angles step by 360 / animals.Length at radius 3: with 4 animals, i = 1 turns forward
			// by 90 degrees, placing that alpha 3 units along +x from the bowl.
			PhotonNetwork.Instantiate ("Animals/" + animals [i], alphaSpawnPosition.transform.position + Quaternion.Euler (0, 360f * i / animals.Length, 0) * Vector3.forward * 3f, Quaternion.identity, 0);
		}
	}

  public void ResetMe () {
    animalSelectionMenu.SetActive(false);
    isPlayer = false;
  }
}
