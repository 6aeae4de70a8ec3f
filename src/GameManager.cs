/*
 * Tracks round state and decides when a round ends. The start RPCs power every AutomaticDoor, set
 * inGame and hand off to MapManager. Each death report runs CheckGameOver, which on the master
 * picks a win rule from the lobby name, or from the room's mode property in Public and Private
 * lobbies, and sends EndGame to all clients, buffered. EndGame shows the winner and starts a
 * return coroutine that fades out, clears the manager singletons, destroys networked objects on
 * the master and reopens the lobby menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
	public static GameManager instance = null;

    /// <summary>
    /// Fetched in Start; the win checks send EndGame through it, so it must be set before any death
    /// is reported.
    /// </summary>
    [HideInInspector]
    public PhotonView phoView;

	public bool inGame = false;
	public bool gameOver = false;
	public bool allowDebug = false;
	public bool debugMode = false;
	public GameObject debugText;
	public List<GameObject> humans;
	public Text connectionDebugs;

    private bool countingDown = false;
    public Text gameWinText;

    public string gameVersion = "V0.0.1";

    private float countdownTimer = 20.0f;

    void Start () {
		if (instance == null) {
			instance = this;
        } else {
			DestroyImmediate (gameObject);
        }
        phoView = GetComponent<PhotonView>();
	}

	void Update () {
		if (allowDebug) {
			if (Input.GetKeyDown (KeyCode.BackQuote)) {
				ToggleDebugMode ();
			}
		}
	}
	public void AddHuman (GameObject humanObj) {
		humans.Add (humanObj);
	}

	public void ToggleDebugMode() {
		debugMode = !debugMode;
		debugText.SetActive (debugMode);
	}

	/// <summary>
	/// Must run through StartCoroutine: shows the text for five seconds, then hides the label; any
	/// exception from hiding it, such as when the label was destroyed during the wait, is
	/// swallowed.
	/// </summary>
	public IEnumerator PlayerChangeText (string text) {
		connectionDebugs.text = text;
		connectionDebugs.gameObject.SetActive (true);
		yield return new WaitForSeconds (5.0f);
        try {
			connectionDebugs.gameObject.SetActive (false);
        }
        catch {

        }

	}

    [PunRPC]
    public void StartClassicGameRPC()
    {
        // Classic start: once doors are powered, MapManager begins its delayed gas sequence, which
        // opens the cage doors later.
        PowerAllDoors();
        inGame = true;
        MapManager.instance.ActivateGas();
    }
    [PunRPC]
    public void StartAnimalBrawlRPC()
    {
        PowerAllDoors();
        inGame = true;
        // Brawl opens the cage doors at once instead of running the gas sequence.
        MapManager.instance.OpenCageDoors();
    }
	
	private void PowerAllDoors () {
		AutomaticDoor[] doors = FindObjectsOfType<AutomaticDoor> ();
		foreach (AutomaticDoor d in doors) {
			d.powered = true;
		}
	}

	public void AlphaDeath () {
		// Both death reports share one check; the game mode, not the kind of death, decides which
		// win rule applies.
		StartCoroutine (CheckGameOver ());
	}

	public void HumanDeath () {
		StartCoroutine (CheckGameOver ());
	}

	IEnumerator CheckGameOver () {
		// Only the master judges, so EndGame is sent once. Classic checks wait 0.1 seconds before
		// reading dead flags; brawl checks read them at once. A Public or Private room whose mode
		// is neither Classic nor Brawl ends nothing.
		if(PhotonNetwork.isMasterClient) {
			if(PhotonNetwork.lobby.Name == "Quickplay") {
				yield return new WaitForSeconds (0.1f);
				CheckQuickPlayEndGame ();
			}else if(PhotonNetwork.lobby.Name == "AnimalBrawl") {
				CheckAnimalBrawlEndGame ();
				yield return null;
			}else if(PhotonNetwork.lobby.Name == "Public" || PhotonNetwork.lobby.Name == "Private") {
				string gameMode = (string)PhotonNetwork.room.customProperties ["mode"];
				if (gameMode == "Classic") {
					yield return new WaitForSeconds (0.1f);
					CheckQuickPlayEndGame ();
				} else if (gameMode == "Brawl") {
					CheckAnimalBrawlEndGame ();
					yield return null;
				}
			}
		} else {
			yield return null;
		}
	}

	[PunRPC]
	public void EndGame (string winner) {
		// Set first so any later check in this round returns early. EndGame is sent AllBuffered,
		// so a client joining afterwards also runs it.
		gameOver = true;
		if(PhotonNetwork.lobby.Name == "Quickplay") {
			StartCoroutine (NewQuickplayGame ());
		}else if(PhotonNetwork.lobby.Name == "AnimalBrawl") {
			StartCoroutine (NewAnimalBrawlGame ());
        }else if(PhotonNetwork.lobby.Name == "Public" || PhotonNetwork.lobby.Name == "Private") {
			StartCoroutine (GoBackToCustomLobby ());
        }


		gameWinText.gameObject.SetActive (true);
		// Brawl winners are single player names and classic winners are the team names Animals or
		// Humans, hence the singular or plural verb.
		if (PhotonNetwork.lobby.Name == "AnimalBrawl" || ((string)PhotonNetwork.room.customProperties ["mode"] == "Brawl" && (PhotonNetwork.lobby.Name == "Public" || PhotonNetwork.lobby.Name == "Private"))) {
			gameWinText.text = winner + " wins!!!";
		} else {
			gameWinText.text = winner + " win!!!";
		}
		inGame = false;

		SpectateCam specCam = FindObjectOfType<SpectateCam> ();
		if(specCam) {
			specCam.Clear ();
		}

	}

	IEnumerator NewQuickplayGame () {
		// Unlike the brawl and custom paths, quickplay hides the animal menu and, on the master,
		// swaps teams before the five-second wait.
		AnimalManager.instance.animalSelectionMenu.SetActive (false);
		if (PhotonNetwork.isMasterClient) {
			ZooicideNetworkManager.instance.SwapTeams ();
		}

		yield return new WaitForSeconds (5.0f);
		ZooicideNetworkManager.instance.menuFader.FadeNow (0f);
		yield return new WaitForSeconds (2.0f);
        gameWinText.gameObject.SetActive(false);

		// Once ResetMe succeeds, the AnimalManager, HumanManager, ItemManager, MapManager and
		// GameManager instances are null, so the later steps use only ZooicideNetworkManager and
		// MenuController.
		ResetMe ();

		if (PhotonNetwork.isMasterClient) {
			// Only the master calls DestroyAll, which removes the networked objects for the whole
			// room.
			CleanUp ();
		}

		if (!MenuController.instance.autoSelect) {
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		}

		DestroySpectateCams ();

        ZooicideNetworkManager.instance.mainMenu.SetActive (true);
		ZooicideNetworkManager.instance.aud.clip = ZooicideNetworkManager.instance.lobbySong;
		ZooicideNetworkManager.instance.aud.Play ();
		if(PhotonNetwork.lobby.Name == "Quickplay") {
			MenuController.instance.ChangeMenu (MenuController.QUICKPLAYLOBBY);
		}

		if (!MenuController.instance.autoSelect) {
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		}

		ZooicideNetworkManager.instance.inGameMenu.SetActive (false);

		ZooicideNetworkManager.instance.UpdateQuickplayLobby ();
		// The master recounts room info before checking whether to start the next countdown, then
		// resets the room's inGame property to 0 for all clients.
		if (PhotonNetwork.isMasterClient) {
			ZooicideNetworkManager.instance.RecountRoomInfo ();
			ZooicideNetworkManager.instance.CheckStartCountdown ();
			Room r = PhotonNetwork.room;
			ExitGames.Client.Photon.Hashtable table = new ExitGames.Client.Photon.Hashtable ();
			table.Add ("inGame", 0);
			r.SetCustomProperties (table);
		}
    }

	IEnumerator NewAnimalBrawlGame () {
		yield return new WaitForSeconds (5.0f);
		ZooicideNetworkManager.instance.menuFader.FadeNow (0f);
		yield return new WaitForSeconds (2.0f);
		gameWinText.gameObject.SetActive (false);

		ResetMe ();

		if (PhotonNetwork.isMasterClient) {
			CleanUp ();
		}

		if (!MenuController.instance.autoSelect) {
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		}

		DestroySpectateCams ();

		ZooicideNetworkManager.instance.mainMenu.SetActive (true);
		ZooicideNetworkManager.instance.aud.clip = ZooicideNetworkManager.instance.lobbySong;
		ZooicideNetworkManager.instance.aud.Play ();
		if (PhotonNetwork.lobby.Name == "AnimalBrawl") {
			MenuController.instance.ChangeMenu (MenuController.ANIMALBRAWL);
		}

		ZooicideNetworkManager.instance.inGameMenu.SetActive (false);

		ZooicideNetworkManager.instance.UpdateAnimalBrawlLobby ();
		if (PhotonNetwork.isMasterClient) {
			ZooicideNetworkManager.instance.CheckStartCountdown ();
			Room r = PhotonNetwork.room;
			ExitGames.Client.Photon.Hashtable table = new ExitGames.Client.Photon.Hashtable ();
			table.Add ("inGame", 0);
			r.SetCustomProperties (table);
		}
	}

	/// <summary>
	/// Custom lobby return: the master re-enables the custom buttons and resets inGame; every
	/// client then refreshes the lobby view that matches the room's mode.
	/// </summary>
	IEnumerator GoBackToCustomLobby () {
		yield return new WaitForSeconds (5.0f);
		ZooicideNetworkManager.instance.menuFader.FadeNow (0f);
		yield return new WaitForSeconds (2.0f);
		gameWinText.gameObject.SetActive (false);

		ResetMe ();

		if (PhotonNetwork.isMasterClient) {
			CleanUp ();
		}

		if (!MenuController.instance.autoSelect) {
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		}

		DestroySpectateCams ();

		ZooicideNetworkManager.instance.mainMenu.SetActive (true);
		ZooicideNetworkManager.instance.aud.clip = ZooicideNetworkManager.instance.lobbySong;
		ZooicideNetworkManager.instance.aud.Play ();

		ZooicideNetworkManager.instance.inGameMenu.SetActive (false);
		if (PhotonNetwork.isMasterClient) {
			ZooicideNetworkManager.instance.EnableCustomButtons ();
			Room r = PhotonNetwork.room;
			ExitGames.Client.Photon.Hashtable table = new ExitGames.Client.Photon.Hashtable ();
			table.Add ("inGame", 0);
			r.SetCustomProperties (table);
		}
		string gameMode = (string)PhotonNetwork.room.customProperties ["mode"];
		if (gameMode == "Classic") {
			ZooicideNetworkManager.instance.UpdateQuickplayLobby ();
		} else if (gameMode == "Brawl") {
			ZooicideNetworkManager.instance.UpdateAnimalBrawlLobby ();
		}
	}

	/// <summary>
	/// Clears each manager's static instance so the next scene's managers can claim it in Awake or
	/// Start. If AnimalManager.instance or its menu is null, the first line throws, none of the
	/// fields is cleared and only a log line is written.
	/// </summary>
	public void ResetMe () {
		try {
			AnimalManager.instance.animalSelectionMenu.SetActive (false);
			AnimalManager.instance = null;
			HumanManager.instance = null;
			ItemManager.instance = null;
			MapManager.instance = null;
			instance = null;
		} catch {
			Debug.Log ("managers already deleted");
		}
	}

	void CleanUp () {
		PhotonNetwork.DestroyAll ();
	}

	void CheckQuickPlayEndGame () {
		// A round already ended is not judged again
		if (gameOver) {
			return;
		}
		// A side counts as alive if any of its objects in the scene is not dead; a side with no
		// objects in the scene counts as eliminated.
		bool animalAlive = false;
		Animal[] animals = FindObjectsOfType<Animal> ();
		bool humanAlive = false;
		Human[] humans = FindObjectsOfType<Human> ();

		for (int i = 0; i < animals.Length; i++) {
			if (!animals [i].dead) {
				animalAlive = true;
			}
		}
		for (int i = 0; i < humans.Length; i++) {
			if (!humans [i].dead) {
				humanAlive = true;
			}
		}

		bool spareAnimal = false;
		// spareAnimal is true when any animal-team player has no spectating property; if all of
		// them spectate, humans win even while an animal object lives.
		foreach(PhotonPlayer p in PhotonNetwork.playerList) {

			string specStatus = (string)p.customProperties ["spectating"];
			string sTeam = (string)p.customProperties ["team"];
			if(sTeam == "animal" && specStatus == null) {
				spareAnimal = true;
			}
		}

		Debug.Log (humanAlive + "human, " + animalAlive + "Animal");

		// Human elimination is tested first, so when both sides are gone the animals win.
		if (!humanAlive) { // Animals Win by elimination
			Debug.Log ("Animals Win!!!!!");
			// This runs only on the master, so the win or lose song is set for the master's own
			// team alone.
			if ((string)PhotonNetwork.player.customProperties ["team"] == "animal") {
				ZooicideNetworkManager.instance.aud.clip = ZooicideNetworkManager.instance.animalWinSong;
				ZooicideNetworkManager.instance.aud.Play ();
			} else {
				ZooicideNetworkManager.instance.aud.clip = ZooicideNetworkManager.instance.humanLoseSong;
				ZooicideNetworkManager.instance.aud.Play ();
			}
			phoView.RPC ("EndGame", PhotonTargets.AllBuffered, "Animals");

		} else if (!animalAlive || !spareAnimal) { // Humans Win
			Debug.Log ("Humans Win!!!!!");
			if ((string)PhotonNetwork.player.customProperties ["team"] == "human") {
				ZooicideNetworkManager.instance.aud.clip = ZooicideNetworkManager.instance.humanWinSong;
				ZooicideNetworkManager.instance.aud.Play ();
			} else {
				ZooicideNetworkManager.instance.aud.clip = ZooicideNetworkManager.instance.animalLoseSong;
				ZooicideNetworkManager.instance.aud.Play ();
			}
			phoView.RPC ("EndGame", PhotonTargets.AllBuffered, "Humans");
            
        }
    }

	/// <summary>
	/// winnerIndex ends at the last living animal and is used only when exactly one lives: dead
	/// flags [true, false, true] give count 1 and winnerIndex 1, whose owner's name is sent as
	/// winner. Two or more alive leaves the round running.
	/// </summary>
	void CheckAnimalBrawlEndGame () {
		if (gameOver) {
			return;
		}
		Animal[] animals = FindObjectsOfType<Animal> ();
		int count = 0;
		int winnerIndex = 0;
		for(int i = 0; i < animals.Length; i++) {
			if(!animals[i].dead) {
				count ++;
				winnerIndex = i;
			}
		}
		Debug.Log(count + " animals alive.");
		if (count == 1) {
			phoView.RPC("EndGame",PhotonTargets.AllBuffered,animals[winnerIndex].GetComponent<PhotonView>().owner.name);
			if(animals[winnerIndex].GetComponent<PhotonView>().isMine) {
				ZooicideNetworkManager.instance.aud.clip = ZooicideNetworkManager.instance.animalWinSong;
				ZooicideNetworkManager.instance.aud.Play();
			}else {
				ZooicideNetworkManager.instance.aud.clip = ZooicideNetworkManager.instance.animalLoseSong;
				ZooicideNetworkManager.instance.aud.Play();
			}
		} else if (count == 0) {
			phoView.RPC ("EndGame", PhotonTargets.AllBuffered, "No winner");
		}
	}

	void DestroySpectateCams () {
		// Spectate cameras are disabled and cleared, not destroyed; each one must carry an
		// AudioListener.
		SpectateCam [] specCams = FindObjectsOfType<SpectateCam> ();

		for (int i = 0; i < specCams.Length; i++) {
			specCams [i].enabled = false;
			specCams [i].GetComponent<AudioListener> ().enabled = false;
			specCams [i].Clear ();
		}
	}
}
