/*
 * Runs online matchmaking and the pre-match lobby: connecting to Photon, joining a named lobby,
 * finding or creating a room, putting players on the human or animal side, drawing the rosters,
 * running the start countdown and loading the map for everyone. The master client does the team
 * bookkeeping. It keeps curHumans, curAnimals and inGame as room properties, hands each newcomer a
 * team and number through the SendTeam RPC, and decides when to broadcast StartCountdown or
 * StopCountdown. Each client redraws its own roster from player properties. When the countdown
 * coroutine ends, the master marks the room in game and sends a buffered start RPC; that RPC fades
 * the screen, pauses the message queue, loads the scene, waits for OnLevelWasLoaded and then
 * spawns a character or a spectator camera. The lobby name picks the mode: Quickplay and
 * AnimalBrawl are matchmaking, while Public and Private are custom rooms whose "mode" property is
 * Classic or Brawl.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// One instance is kept alive across scene loads, so its counters, countdown flags and ready list
/// carry over from the menu into the map scene and back.
/// </summary>
public class ZooicideNetworkManager : MonoBehaviour {
	
	// If there is a network manager in a scene, this is the only instance of it
	public static ZooicideNetworkManager instance = null;
	private const string roomName = "RoomName";
	/// <summary>
	/// Passed to ConnectUsingSettings as the Photon game version, so players are matched only with
	/// clients using the same string; Awake also writes it into every versionTexts label.
	/// </summary>
	public string version;
	public Text[] versionTexts;

	public bool startHuman;
	public GameObject mainMenu;
	public GameObject inGameMenu;

	public Text nickName;

	public GameObject spectateCam;

	private int reloadedPlayers;

	public PhotonView phoView;

	// Default lobby
	private const int maxPlayers = 8;
	// Quickplay humans max
	private const int maxHumans = 4;
	// Quickplay animals max
	private const int maxAnimals = 4;
	// Animal Brawl max
	private const int AnimalBrawlMaxPlayers = 4;
	public GameObject waitingText;
	public GameObject searchingText;
	public Text[] humansInQuickplay;
	public Text[] animalsInQuickplay;
	public Text countdown;
	public Text[] animalsInBrawl;

	public Button[] quitButtons;

	public SkyboxCycleManager skyBox;

	// This defines the team (which is how the player defines their animal)
	private int playerID = 0;
	/// <summary>
	/// Seconds left in the lobby countdown. StopCountdown and ResetReadyStuff restore the default
	/// of 10, and the master sends its current value so that a locked countdown stays in step on
	/// every client.
	/// </summary>
	private float countdownTimer = 10f;

	public Material lightMat;

	public AudioSource aud;
	public AudioClip lobbySong;
	public AudioClip mainSong;
	public AudioClip animalWinSong;
	public AudioClip animalLoseSong;
	public AudioClip humanWinSong;
	public AudioClip humanLoseSong;

	public Button[] classicKickButts;
	public Button[] classicSwitchButts;
	public Button[] brawlKickButts;

	public bool spawnItemsOnStart;

	public bool joinedAsSpectator;

	// Keeps track of how many times someone has failed to find a room
	private int failCount = 0;

	// Checks if the level is loaded
	private bool levelIsLoaded;
	/// <summary>
	/// True while the Countdown coroutine runs. StartCountdown checks it, so a second start only
	/// changes the timer the running coroutine reads and does not start another coroutine.
	/// </summary>
	bool countingDown = false;
	/// <summary>
	/// Set once the ready vote passes or a custom start is pressed. While it is set, the
	/// player-count rule for four players is bypassed and quit buttons stay hidden.
	/// </summary>
	bool lockCountdown = false;
	Coroutine countdownRoutine;
	/// <summary>
	/// Tracks whether DisableQuitButtons ran last, so the countdown loop hides the buttons once
	/// below three seconds rather than on every frame.
	/// </summary>
	bool disabledQuits = false;

	// The scene fader
	public ImageFade menuFader;

	public Color defaultTextColor;
	public Color leaderTextColor;
	public Color readyTextColor;

	/// <summary>
	/// Set by QuitALobby so that OnLeftRoom knows the room was left on purpose and finishes the
	/// exit through LeaveLobby.
	/// </summary>
	private bool leftLobby;

	/// <summary>
	/// Raised by a quit during matchmaking. The next random-join failure or pending WaitThenJoin
	/// retry consumes it and stops the search.
	/// </summary>
	private bool endSearch;

	// Custom game menu stuff
	#region Custom Game Methods

	// Name of custom game
	public InputField gameName;
	// Sets the password of the game
	public InputField password;
	// Checks if its private or not
	public Toggle privateGame;
	// Max humans of the custom game
	public Text maxP;
	// This defines the game mode of the current game
	public Text gameMode;
	// This defines the maps of the game this is in
	public Text map;
	// This defines the name in the lobby
	public Text nameInLobby;
	// This is what shows the game mode text in the custom lobby
	public TextUiSwitch modeText;
	// This allows team switching for the master
	public Button switchTeams;
	// This is used for the switch game mode buttons
	public Button[]switchModeButts;
	// This is used for putting the password into
	public InputField privatePassField;

	public Text debugText;
	public Toggle controlTeams;

	// The ready button for Quickplay
	public Button quickplayReady;
	// The ready button for Animal Brawl
	public Button animalbrawlReady;
	// The list of players that voted for ready up
	private List<PhotonPlayer> playersReady;
	/// <summary>
	/// Whether this client may switch its own team in a custom Classic room. ImInControl sets it,
	/// and SwitchGameModeRPC reads it before enabling the switch button.
	/// </summary>
	private bool teamControl = true;

	#endregion

	#region Unity Methods

	/// <summary>
	/// The first instance keeps itself across loads and sets the Photon send rates. With
	/// autoCleanUpPlayerObjects off, Photon does not remove a leaving player's networked objects by
	/// itself. A copy that comes with a reloaded scene destroys itself at once and returns before
	/// it touches the shared material or the audio.
	/// </summary>
	void Awake (){
		// If there is no instance of the Network Manager, it takes the current one (dont destroy on load) PLEASE DONT TOUCH THESE VALUES
		if (instance == null) {
			instance = this;
			PhotonNetwork.sendRate = 20;
			PhotonNetwork.sendRateOnSerialize = 15;
			PhotonNetwork.autoCleanUpPlayerObjects = false;
			DontDestroyOnLoad(instance);


			phoView = GetComponent<PhotonView> ();
		}
		// Ff theres already an instance of the NM, ensure there is only one in the game.
		else if (instance != this) {
			DestroyImmediate(gameObject);
			return;
		}

		// The emission color is reset to black here and again after every level load.
		lightMat.SetColor("_EmissionColor", new Color(0, 0, 0));

		aud = GetComponent<AudioSource> ();
		aud.Play ();

		for (int i = 0; i < versionTexts.Length; ++i) {
			versionTexts [i].text = version;
		}
	}

	#endregion



	#region Messages

	#region Lobby Join/Leave

	/// <summary>
	/// Both matchmaking lobbies search at once for a random room whose lobby-listed inGame is 0, so
	/// rooms already playing are skipped. The searching text and the search flag are set for the
	/// retry path. Other lobby names only get the quit buttons back.
	/// </summary>
	void OnJoinedLobby(){
		EnableQuitButtons ();
		Debug.Log ("Joined " + PhotonNetwork.lobby.Name + " lobby");

		if (PhotonNetwork.lobby.Name == "Quickplay") {
			Hashtable hash = new Hashtable ();
			hash.Add ("inGame", 0);
			PhotonNetwork.JoinRandomRoom (hash, maxPlayers);
			searchingText.SetActive (true);
			endSearch = false;
		} else if (PhotonNetwork.lobby.Name == "AnimalBrawl") {
			Hashtable hash = new Hashtable ();
			hash.Add ("inGame", 0);
			PhotonNetwork.JoinRandomRoom (hash, maxPlayers);
			searchingText.SetActive (true);
			endSearch = false;
		}
	}

	void OnLeftLobby(){
		Debug.Log ("Left " + PhotonNetwork.lobby.Name + " lobby");
	}

	#endregion

	#region Server Connections

	/// <summary>
	/// An empty nickname becomes "player" before it is copied into the Photon player name, so every
	/// roster slot has a name to show.
	/// </summary>
	public void StartConnection() {
		PhotonNetwork.ConnectUsingSettings(version);

		// If no name entered, set the name to "player"
		if (nickName.text == string.Empty) {
			nickName.text = "player";
		}

		// Set the name and apply it to the player properties
		PhotonNetwork.player.name = nickName.text;
	}

	/// <summary>
	/// The lobby name chosen here decides every mode branch later on: OnJoinedLobby, OnJoinedRoom
	/// and the connect and disconnect handlers compare it against Quickplay, AnimalBrawl, Public
	/// and Private.
	/// </summary>
	public void JoinLobbyByName(string name) {
		PhotonNetwork.JoinLobby (new TypedLobby (name, LobbyType.Default));
	}

	/// <summary>
	/// Runs on the master for a player who joined mid-match. It replies to that player only, with
	/// the master's sky cycle progress, so the spectator sees the same time of day.
	/// </summary>
	[PunRPC]
	public void RequestSunTime(PhotonPlayer player) {
		phoView.RPC ("SetSunTime", player, skyBox.CycleProgress);
	}

	[PunRPC]
	public void SetSunTime(float input) {
		skyBox.CycleProgress = input;
	}

	#endregion

	#region Player Join/Leave
	/*
	 * 
	 * 
	 * What to do when player JOINS
	 * 
	 * 
	 */

	void OnJoinedRoom() {
		// Reset here so that a later search starts again on the filtered, fast retry path.
		failCount = 0;

		if (PhotonNetwork.lobby.Name == "Quickplay") {
			// A master that has just joined is alone in the room, so it seeds the counts with
			// itself. A coin flip picks its side, it takes team number playerID (which is then
			// incremented), and it sets the matching room count to 1.
			if (PhotonNetwork.isMasterClient) {
				// 50/50 whether masters choose their own team
				if (Random.value < 0.5f) {
					PhotonNetwork.player.SetCustomProperties (new Hashtable{ { "team", "human" }, { "teamNumber", playerID++ } });
					PhotonNetwork.room.SetCustomProperties (new Hashtable{ { "curHumans", 1 } });
				} else {
					PhotonNetwork.player.SetCustomProperties (new Hashtable{ { "team", "animal" }, { "teamNumber", playerID++ } });
					PhotonNetwork.room.SetCustomProperties (new Hashtable{ { "curAnimals", 1 } });
				}
				UpdateQuickplayLobby ();

			} else if (!PhotonNetwork.isMasterClient) {
				// A non-master joiner waits for the master's SendTeam. Here it only checks whether
				// the match has already started; if so, it becomes a spectator and asks the master
				// for the sky time.
				int inGameStatus = (int)PhotonNetwork.room.customProperties ["inGame"];

				// Checks if the game is currently in game
				if (inGameStatus == 1) {
					joinedAsSpectator = true;
					phoView.RPC ("RequestSunTime", PhotonTargets.MasterClient, PhotonNetwork.player);
					PhotonNetwork.player.SetCustomProperties (new Hashtable{ { "spectating", "yes" } });
				}
			}
		} else if (PhotonNetwork.lobby.Name == "AnimalBrawl") {
			if (PhotonNetwork.isMasterClient) {
				PhotonNetwork.player.SetCustomProperties (new Hashtable{ { "team", "animal" }, { "teamNumber", playerID++ } });
				PhotonNetwork.room.SetCustomProperties (new Hashtable{ { "curAnimals", 1 } });
				UpdateAnimalBrawlLobby ();
			} else if (!PhotonNetwork.isMasterClient) {

				// Brawl works the same way, except that the master always joins as an animal and a
				// late joiner does not set the spectating property.
				int inGameStatus = (int)PhotonNetwork.room.customProperties ["inGame"];

				// Checks if the room is in a game
				if (inGameStatus == 1) {
					joinedAsSpectator = true;
					phoView.RPC ("RequestSunTime", PhotonTargets.MasterClient, PhotonNetwork.player);
				}
			}
		}
		// Custom Game
		else if (PhotonNetwork.lobby.Name == "Public" || PhotonNetwork.lobby.Name == "Private") {

			// In custom rooms the in-game check runs for master and guest alike before the lobby
			// menu opens.
			int inGameStatus = (int)PhotonNetwork.room.customProperties ["inGame"];

			// Checks if the room is in a game
			if (inGameStatus == 1) {
				joinedAsSpectator = true;
				phoView.RPC ("RequestSunTime", PhotonTargets.MasterClient, PhotonNetwork.player);
				PhotonNetwork.player.SetCustomProperties (new Hashtable{ { "spectating", "yes" } });
			}

			// Change the menu to the game lobby
			MenuController.instance.ChangeMenu (MenuController.CUSTOM);

			// Set the game mode buttons so that it is dynamic
			string mode = (string)PhotonNetwork.room.customProperties ["mode"];

			// Name of this lobby
			nameInLobby.text = PhotonNetwork.room.name.Substring (0, PhotonNetwork.room.name.Length - 36);

			// Cycles the mode label until it matches the room's mode. The mode must be one of the
			// names modeText cycles through, or this loop does not end.
			while (modeText.text.text != mode) {
				modeText.NextName ();
			}

			if (mode == "Classic") {
				MenuController.instance.ActivateMenu (MenuController.QUICKPLAYLOBBY);

				// Only the master gets the mode and team controls and seeds the counts as in
				// Quickplay; guests get their team from the master's OnPhotonPlayerConnected.
				if (PhotonNetwork.isMasterClient) {
					EnableCustomButtons ();
					if (Random.value < 0.5f) {
						PhotonNetwork.player.SetCustomProperties (new Hashtable{ { "team", "human" }, { "teamNumber", playerID++ } });
						PhotonNetwork.room.SetCustomProperties (new Hashtable{ { "curHumans", 1 } });
					} else {
						PhotonNetwork.player.SetCustomProperties (new Hashtable{ { "team", "animal" }, { "teamNumber", playerID++ } });
						PhotonNetwork.room.SetCustomProperties (new Hashtable{ { "curAnimals", 1 } });
					}
					UpdateQuickplayLobby ();
				} else {
					DisableCustomButtons ();
				}

				// Team switching is offered in Classic and turned off in Brawl, where everyone is
				// an animal.
				switchTeams.interactable = true;

			} else if (mode == "Brawl") {
				MenuController.instance.ActivateMenu (MenuController.ANIMALBRAWL);

				if (PhotonNetwork.isMasterClient) {
					EnableCustomButtons ();
					PhotonNetwork.player.SetCustomProperties(new Hashtable{{"team", "animal"}, {"teamNumber", playerID++}});
					PhotonNetwork.room.SetCustomProperties (new Hashtable{ { "curAnimals", 1 } });
					UpdateAnimalBrawlLobby ();
				} else {
					DisableCustomButtons ();
				}

				switchTeams.interactable = false;

			}
		}
	}

	/// <summary>
	/// Only the master reacts, because it alone assigns teams and keeps the counts. In matchmaking
	/// lobbies it then re-checks the ready vote, because a newcomer changes the player total the
	/// vote is measured against.
	/// </summary>
	void OnPhotonPlayerConnected(PhotonPlayer other) {

		if (PhotonNetwork.isMasterClient) {

			if (PhotonNetwork.lobby.Name == "Quickplay") {
				QuickplayConnect(other);
				CheckReadyPlayers ();
			} else if (PhotonNetwork.lobby.Name == "AnimalBrawl") {
				AnimalBrawlConnect (other );
				CheckReadyPlayers ();
			} else if (PhotonNetwork.lobby.Name == "Public" || PhotonNetwork.lobby.Name == "Private") {
				string mode = (string)PhotonNetwork.room.customProperties ["mode"];
				// Sends the newcomer the state of the master's team-control toggle. ImInControl
				// locks the receiver's team switch when it gets true, which is the case while the
				// toggle is off.
				phoView.RPC ("ImInControl", other, !controlTeams.isOn);

				if (mode == "Classic") {
					QuickplayConnect (other);
				} else if (mode == "Brawl") {
					AnimalBrawlConnect (other);
				}

			}
		}

	}

	/*
	 * 
	 * 
	 * What to do when someone connects as a Quickplay player
	 * 
	 * 
	 */
	void QuickplayConnect (PhotonPlayer other ){

		// Countcheck to see if anyone just claimed
		RecountRoomInfo();

		// Counts how many there are on each team
		int humans = (int)PhotonNetwork.room.customProperties ["curHumans"];
		// The counts come straight after RecountRoomInfo, which counts only players who already
		// have a team property.
		int animals = (int)PhotonNetwork.room.customProperties ["curAnimals"];

		// If there are fewer humans than animals, send the other as human
		if (humans < animals) {
			// The newcomer goes to the smaller side. For example, with 2 humans and 3 animals the
			// newcomer is sent as human and curHumans is stored as 3.
			phoView.RPC ("SendTeam", other, "human", playerID++);
			PhotonNetwork.room.SetCustomProperties (new Hashtable{ { "curHumans", humans + 1 } });

		}
		// If there are fewer animals than humans, send the other as a animal
		else if (animals < humans) {
			phoView.RPC ("SendTeam", other, "animal", playerID++);
			PhotonNetwork.room.SetCustomProperties (new Hashtable{ { "curAnimals", animals + 1 } });
		}
		// If the teams are even
		else {
			// On a tie a coin flip picks the side, so two players on a 1 to 1 room can still end
			// up 2 to 1 either way.
			if (Random.value < 0.5f) {
				phoView.RPC ("SendTeam", other, "human", playerID++);
				PhotonNetwork.room.SetCustomProperties (new Hashtable{ { "curHumans", humans + 1 } });
			} else {
				phoView.RPC ("SendTeam", other, "animal", playerID++);
				PhotonNetwork.room.SetCustomProperties (new Hashtable{ { "curAnimals", animals + 1 } });
			}
		}

		int inGameStatus = (int)PhotonNetwork.room.customProperties ["inGame"];

		// Only matchmaking Quickplay rooms check the countdown when someone joins; custom Classic
		// rooms wait for StartCustom.
		if (inGameStatus == 0 && PhotonNetwork.lobby.Name == "Quickplay") {
			CheckStartCountdown (); // This function checks whether or not we can start, and if so, kicks off countdown co-routine
		}
	}

	/*
	 * 
	 * 
	 * What to do when someone joins as a Animal Brawl player
	 * 
	 * 
	 */
	void AnimalBrawlConnect(PhotonPlayer other) {

		// Every brawl player is an animal with its own team number, which later picks that
		// player's spawn in SpawnAnimalBrawl. The stored count is incremented by one here rather
		// than recounted.
		int animals = (int)PhotonNetwork.room.customProperties ["curAnimals"];
		phoView.RPC ("SendTeam", other, "animal", playerID++);
		PhotonNetwork.room.SetCustomProperties (new Hashtable{ { "curAnimals", animals + 1 } });

		int inGameStatus = (int)PhotonNetwork.room.customProperties ["inGame"];

		if (inGameStatus == 0 && PhotonNetwork.lobby.Name == "AnimalBrawl") {
			CheckStartCountdown (); // This function checks whether or not we can start, and if so, kicks off countdown co-routine
		}

	}

	/// <summary>
	/// A team number of -1 tells SendTeam to keep the player's existing teamNumber and change only
	/// the side.
	/// </summary>
	public void MasterSwitchTeam(PhotonPlayer other, string team) {
		phoView.RPC ("SendTeam", other, team, -1);
	}

	[PunRPC]
	public void SendTeam(string team, int teamNumber ) {
		if (teamNumber != -1) {
			PhotonNetwork.player.SetCustomProperties (new Hashtable{ { "team", team }, { "teamNumber", teamNumber } });
		} else {
			PhotonNetwork.player.SetCustomProperties (new Hashtable{ { "team", team } });
		}

		if (PhotonNetwork.lobby.Name == "Quickplay") {
			phoView.RPC ("UpdateQuickplayLobby", PhotonTargets.All);
		} else if (PhotonNetwork.lobby.Name == "AnimalBrawl") {
			phoView.RPC ("UpdateAnimalBrawlLobby", PhotonTargets.All);
		} else if (PhotonNetwork.lobby.Name == "Public" || PhotonNetwork.lobby.Name == "Private") {
			phoView.RPC ("ReceiveTeamSwitch", PhotonNetwork.masterClient);
		}
	}

	/// <summary>
	/// Quickplay only. Every human is told to become an animal and every animal a human, and the
	/// lists hold the new sides. If the flipped sides differ by more than one, half the difference
	/// is moved back at random from the larger side. For example, 5 humans and 1 animal flip to 1
	/// and 5; the difference is 4, so 2 random animals are sent to human, which ends at 3 and 3.
	/// </summary>
	public void SwapTeams() {
		if(PhotonNetwork.lobby.Name == "Quickplay"){
			PhotonPlayer[] players = PhotonNetwork.playerList;
			int humans = 0;
			int animals = 0;

			List<PhotonPlayer> humanPlayers = new List<PhotonPlayer> ();
			List<PhotonPlayer> animalPlayers = new List<PhotonPlayer> ();

			// Sort the teams
			for (int i = 0; i < players.Length; ++i) {
				string team = (string)players [i].customProperties ["team"];
				if (team == "human") {
					phoView.RPC ("SendTeam", players [i], "animal", -1);
					animalPlayers.Add (players [i]);
					animals++;

				} else if (team == "animal") {
					phoView.RPC ("SendTeam", players [i], "human", -1);
					humanPlayers.Add (players [i]);
					humans++;
				}
			}

			int difference = Mathf.Abs (humans - animals);

			if (difference > 1) {
				int amtToSwitch = difference / 2;

				if (humans > animals) {
					for (int i = 0; i < amtToSwitch; ++i) {
						int index = Random.Range (0, humanPlayers.Count);
						phoView.RPC ("SendTeam", humanPlayers [index], "animal", -1);
						humanPlayers.RemoveAt (index);
						humans--;
						animals++;
					}
				}
				else {
					for (int i = 0; i < amtToSwitch; ++i) {
						int index = Random.Range (0, animalPlayers.Count);
						phoView.RPC ("SendTeam", animalPlayers [index], "human", -1);
						animalPlayers.RemoveAt (index);
						animals--;
						humans++;
					}
				}
			}


			// The room counts are written from the local tallies, because the players' own
			// properties change only when the SendTeam calls above arrive.
			PhotonNetwork.room.SetCustomProperties (new Hashtable{ { "curHumans", humans } });
			PhotonNetwork.room.SetCustomProperties (new Hashtable{ { "curAnimals", animals } });
		}
	}

	/// <summary>
	/// Rebuilds both room counts from each player's team property. A player with no team yet, such
	/// as a newcomer before SendTeam or someone whose team was cleared, counts for neither side.
	/// </summary>
	public void RecountRoomInfo() {
		PhotonPlayer[] players = PhotonNetwork.playerList;


		int humans = 0;
		int animals = 0;

		for (int i = 0; i < players.Length; ++i) {
			string team = (string)players [i].customProperties ["team"];
			if (team == "human") {
				humans++;
			} else if (team == "animal") {
				animals++;
			}
		}

		PhotonNetwork.room.SetCustomProperties (new Hashtable{ { "curHumans", humans } });
		PhotonNetwork.room.SetCustomProperties (new Hashtable{ { "curAnimals", animals } });
	}

	// Updates the Quickplay lobby visuals
	[PunRPC]
	public void UpdateQuickplayLobby() {
		// Redraws the Classic roster on this client from player properties. Humans fill
		// humansInQuickplay from slot 0 in player-list order, and animals fill animalsInQuickplay
		// the same way. Quit buttons come back unless a locked countdown is running.
		if (!lockCountdown) {
			EnableQuitButtons();
		}

		PhotonPlayer[] players = PhotonNetwork.playerList;

		int humans = 0;
		int animals = 0;
		searchingText.SetActive (false);

		if (PhotonNetwork.lobby.Name == "Quickplay") {
			quickplayReady.gameObject.SetActive (true);
		} else {
			quickplayReady.gameObject.SetActive (false);
		}
		if (PhotonNetwork.lobby.Name == "Quickplay" && !countingDown) {
			waitingText.SetActive (true);
		} else if (PhotonNetwork.lobby.Name == "Public" || PhotonNetwork.lobby.Name == "Private") {
			MenuController.instance.ActivateMenu (MenuController.QUICKPLAYLOBBY);
		}


		// The slot index is the running count of that side, so each slot array must hold at least
		// as many entries as that side can have players.
		for (int i = 0; i < players.Length; ++i) {
			string team = (string)players [i].customProperties ["team"];
			if (team == "human") {
				// Name
				humansInQuickplay [humans].text = players [i].name;
				// The master is drawn in the leader color only in custom rooms. In matchmaking it
				// is treated like anyone else and turns the ready color after voting.
				if (players [i].isMasterClient) {
					if (PhotonNetwork.lobby.Name == "Public" || PhotonNetwork.lobby.Name == "Private") {
						humansInQuickplay [humans].color = leaderTextColor;
					} else {
						humansInQuickplay [humans].color = defaultTextColor;
						if (playersReady != null && playersReady.Contains (players [i])) {
							humansInQuickplay [humans].color = readyTextColor;
						}
					}
				} else {
					humansInQuickplay [humans].color = defaultTextColor;
					if (playersReady != null && playersReady.Contains (players [i])) {
						humansInQuickplay [humans].color = readyTextColor;
					}
				}
					

				// Kick and Switch buttons
				// If this client is the master, they will show up.
				if (PhotonNetwork.isMasterClient && PhotonNetwork.lobby.Name != "Quickplay" && players [i] != PhotonNetwork.player) {
					// Kick and switch buttons appear only on the master's screen in custom rooms
					// and not beside the master's own name. The player is copied into a local so
					// each listener captures its own player rather than the loop index, and
					// RemoveAllListeners stops repeated redraws from stacking handlers.
					PhotonPlayer kickedPlayer = players [i];
					classicKickButts [humans].gameObject.SetActive (true);

					classicKickButts [humans].onClick.RemoveAllListeners ();
					classicKickButts [humans].onClick.AddListener (() => KickOther(kickedPlayer));


					classicSwitchButts [humans].gameObject.SetActive (true);

					classicSwitchButts [humans].onClick.RemoveAllListeners ();
					classicSwitchButts [humans].onClick.AddListener (() => MasterSwitchTeam (kickedPlayer, "animal"));

				} else {
					classicKickButts [humans].gameObject.SetActive (false);
					classicSwitchButts [humans].gameObject.SetActive (false);
				}
				humans++;

			} else if (team == "animal") {
				// Name
				animalsInQuickplay [animals].text = players [i].name;
				if (players [i].isMasterClient) {
					if (PhotonNetwork.lobby.Name == "Public" || PhotonNetwork.lobby.Name == "Private") {
						animalsInQuickplay [animals].color = leaderTextColor;
					} else {
						animalsInQuickplay [animals].color = defaultTextColor;
						if (playersReady != null && playersReady.Contains (players [i])) {
							animalsInQuickplay [animals].color = readyTextColor;
						}
					}
				} else {
					animalsInQuickplay [animals].color = defaultTextColor;
					if (playersReady != null && playersReady.Contains (players [i])) {
						animalsInQuickplay [animals].color = readyTextColor;
					}
				}
					

				// Kick and Switch buttons
				// If this client is the master, they will show up.
				if (PhotonNetwork.isMasterClient && PhotonNetwork.lobby.Name != "Quickplay" && players [i] != PhotonNetwork.player) {
					PhotonPlayer kickedPlayer = players [i];
					// Animal buttons share the classic kick and switch arrays with the humans,
					// starting at index 8, so each array needs 16 entries. For example, animal
					// slot 2 uses index 10.
					classicKickButts [8 + animals].gameObject.SetActive (true);

					classicKickButts [8 + animals].onClick.RemoveAllListeners ();
					classicKickButts [8 + animals].onClick.AddListener (() => KickOther(kickedPlayer));


					classicSwitchButts [8 + animals].gameObject.SetActive (true);

					classicSwitchButts [8 + animals].onClick.RemoveAllListeners ();
					classicSwitchButts [8 + animals].onClick.AddListener (() => MasterSwitchTeam (kickedPlayer, "human"));

				} else {
					classicKickButts [8 + animals].gameObject.SetActive (false);
					classicSwitchButts [8 + animals].gameObject.SetActive (false);
				}
				animals++;
			}
		}


		// In Quickplay, open slots up to four per side show "Searching..." and slots 4 to 7 are
		// blanked. In custom rooms every unused slot from the side's count up to 7 is blanked and
		// its buttons are hidden.
		if(PhotonNetwork.lobby.Name == "Quickplay"){
		for (int i = humans; i < maxHumans; ++i) {
			humansInQuickplay [i].text = "Searching...";
				humansInQuickplay [i].color = defaultTextColor;
		}

		for (int i = animals; i < maxAnimals; ++i) {
				animalsInQuickplay [i].text = "Searching...";
				animalsInQuickplay [i].color = defaultTextColor;
		}

		for (int i = maxHumans; i < 8; i++) {
			humansInQuickplay [i].text = string.Empty;
		}

		for (int i = maxAnimals; i < 8; i++) {
			animalsInQuickplay [i].text = string.Empty;
		}
		} else {
			for (int i = humans; i < 8; i++) {
				classicKickButts [i].gameObject.SetActive (false);
				classicSwitchButts [i].gameObject.SetActive (false);
				humansInQuickplay [i].text = string.Empty;
			}

			for (int i = animals; i < 8; i++) {
				classicKickButts [8 + i].gameObject.SetActive (false);
				classicSwitchButts [8 + i].gameObject.SetActive (false);
				animalsInQuickplay [i].text = string.Empty;
			}
		}
	}

	[PunRPC]
	public void UpdateAnimalBrawlLobby() {
		// The brawl roster follows the player-list order directly, one slot per player whatever
		// their side. It uses the same leader, ready and master-only kick rules as the Classic
		// roster, but has no switch buttons.
		if (!lockCountdown) {
			EnableQuitButtons();
		}
		PhotonPlayer[] players = PhotonNetwork.playerList;
		searchingText.SetActive (false);
		if (PhotonNetwork.lobby.Name == "AnimalBrawl") {
			animalbrawlReady.gameObject.SetActive (true);
		} else {
			animalbrawlReady.gameObject.SetActive (false);
		}
		if (PhotonNetwork.lobby.Name == "AnimalBrawl" && !countingDown) {
			waitingText.SetActive (true);
		} else if (PhotonNetwork.lobby.Name == "Public" || PhotonNetwork.lobby.Name == "Private") {
			MenuController.instance.ActivateMenu (MenuController.ANIMALBRAWL);
		}

		for (int i = 0; i < players.Length; i++) {
			animalsInBrawl [i].text = players [i].name;
			if (players [i].isMasterClient) {
				if (PhotonNetwork.lobby.Name == "Public" || PhotonNetwork.lobby.Name == "Private") {
					animalsInBrawl [i].color = leaderTextColor;
				} else {
					animalsInBrawl [i].color = defaultTextColor;
					if (playersReady != null && playersReady.Contains (players [i])) {
						animalsInBrawl [i].color = readyTextColor;
					}
				}
			} else {
				animalsInBrawl [i].color = defaultTextColor;

				if (playersReady != null && playersReady.Contains (players [i])) {
					animalsInBrawl [i].color = readyTextColor;
				}
			}
				

			// Kick and Switch buttons
			// If this client is the master, they will show up.
			if (PhotonNetwork.isMasterClient && PhotonNetwork.lobby.Name != "AnimalBrawl" && players [i] != PhotonNetwork.player) {
				PhotonPlayer kickedPlayer = players [i];
				brawlKickButts [i].gameObject.SetActive (true);

				brawlKickButts[i].onClick.RemoveAllListeners ();
				brawlKickButts [i].onClick.AddListener (() => KickOther (kickedPlayer));


			} else {
				brawlKickButts [i].gameObject.SetActive (false);
			}
		}
		// The remaining slots up to 8 show "Searching..." in matchmaking; in custom rooms they are
		// blanked and their kick buttons hidden.
		if(PhotonNetwork.lobby.Name == "AnimalBrawl"){
			for (int i = players.Length; i < 8; i++) {
			animalsInBrawl [i].text = "Searching...";
				animalsInBrawl [i].color = defaultTextColor;
		}
		} else {
			for (int i = players.Length; i < 8; i++) {
			animalsInBrawl [i].text = string.Empty;
			brawlKickButts [i].gameObject.SetActive (false);
			}
		}
	}
	#endregion

	/// <summary>
	/// Reuses the Classic spawn coroutine without the quit-button change that StartQuickplay makes.
	/// </summary>
	public void ReplayGame(){
		StartCoroutine (SpawnPlayersAndMap ());
	}

	#region Photon Room Fail
	/// <summary>
	/// When a direct join fails in a matchmaking lobby, the same lobby is joined again, which
	/// brings OnJoinedLobby and a fresh random search.
	/// </summary>
	void OnPhotonJoinRoomFailed() {
		// Join a public lobby so you can potentially see new games 
		if (PhotonNetwork.lobby.Name == "Quickplay") {
			PhotonNetwork.JoinLobby(new TypedLobby("Quickplay", LobbyType.Default));
		} else if (PhotonNetwork.lobby.Name == "AnimalBrawl") {
			PhotonNetwork.JoinLobby(new TypedLobby("AnimalBrawl", LobbyType.Default));
		}
	}

	#endregion

	#region RPCs

	[PunRPC]
	public void StartQuickplay() {
		// Sent buffered through the server when the countdown ends, so clients that join later
		// also receive it and run the spawn coroutine.
		DisableQuitButtons();
		StartCoroutine(SpawnPlayersAndMap());
	}

	#endregion

	// Spawns the Quickplay map w/ the player teams, both human and animal
	IEnumerator SpawnPlayersAndMap() {

		// The message queue is paused before the scene load so that incoming RPCs and updates are
		// held until the map is ready. It resumes only after OnLevelWasLoaded has fired and a
		// further quarter second has passed.
		menuFader.FadeNow (0);

		PhotonNetwork.isMessageQueueRunning = false;
		yield return new WaitForSeconds (2f);
		SceneManager.LoadScene ("MapModeling 1");
		skyBox.CycleProgress = 50;

		// The flag is cleared after LoadScene is called. That load finishes on a later frame, so
		// OnLevelWasLoaded sets the flag after this reset and the wait loop ends.
		levelIsLoaded = false;
		while (!levelIsLoaded) {
			yield return null;
		}
		aud.clip = mainSong;
		aud.Play ();

		levelIsLoaded = false;
		yield return new WaitForSeconds (.25f);

		mainMenu.SetActive (false);
		inGameMenu.SetActive (true);
		PhotonNetwork.isMessageQueueRunning = true;

		// spawn the map alphas here
		if (PhotonNetwork.isMasterClient) {
			// Only the master spawns the alphas, so they exist once in the room.
			AnimalManager.instance.SpawnAlphas ();
		}
		if (!joinedAsSpectator) {
			// The team property set by SendTeam or on joining picks the character to spawn.
			// Setting spectating to null removes that key from the player's properties.
			bool isHuman = (string)PhotonNetwork.player.customProperties ["team"] == "human";
			PhotonNetwork.player.SetCustomProperties (new Hashtable{ { "spectating", null } });

			if (isHuman) {
				HumanManager.instance.SpawnHuman ();
			} else {
				AnimalManager.instance.SpawnAnimal ();
			}

			if (PhotonNetwork.isMasterClient) {
				// Spawn Items code
				phoView.RPC("ChooseWeather", PhotonTargets.AllBuffered, Random.Range(0, 100));
				ItemManager.instance.SpawnItems();
				GameManager.instance.phoView.RPC("StartClassicGameRPC", PhotonTargets.AllBuffered);
			} 
		} else {
			// A spectator gets an overhead camera instead of a character. The flag is cleared so
			// the next match spawns this player normally.
			Spectate ();
			joinedAsSpectator = false;
		}
	}

	void OnLevelWasLoaded(int iLevel) {

		// Besides resetting the emission color, this sets the flag that both spawn coroutines wait
		// on.
		lightMat.SetColor("_EmissionColor", new Color(0, 0, 0));

		levelIsLoaded = true;
	}

	void OnPhotonPlayerDisconnected(PhotonPlayer player) {
		// Every client drops the leaver from its ready list so that vote counts stay correct. Only
		// the master then adjusts the counts and decides whether to end the match or stop the
		// countdown.
		if (playersReady != null) {
			if (playersReady.Contains (player)) {
				playersReady.Remove (player);
			}
		}

		string team = (string)player.customProperties ["team"];

		if (GameManager.instance) {
			StartCoroutine (GameManager.instance.PlayerChangeText(player.name + " has quit."));
		}

		// Let all be accounted
		if (PhotonNetwork.isMasterClient) {
			if (PhotonNetwork.lobby.Name == "Quickplay") {
				QuickplayDisconnect (player);
			} else if (PhotonNetwork.lobby.Name == "AnimalBrawl") {
				AnimalBrawlDisconnect (player);
			} else if (PhotonNetwork.lobby.Name == "Public" || PhotonNetwork.lobby.Name == "Private") {
				string mode = (string)PhotonNetwork.room.customProperties ["mode"];
				if (mode == "Classic") {
					QuickplayDisconnect (player);
				} else if (mode == "Brawl") {
					AnimalBrawlDisconnect (player);
				}
			}
		}

	}

	void QuickplayDisconnect(PhotonPlayer player) {
		if (PhotonNetwork.isMasterClient) {
			// The stored counts are replaced at once by a recount over the current player list,
			// and only the recounted values are used.
			int animals = (int)PhotonNetwork.room.customProperties ["curAnimals"];
			int humans = (int)PhotonNetwork.room.customProperties ["curHumans"];

			RecountRoomInfo ();

			// Changes the room custom values
			animals = (int)PhotonNetwork.room.customProperties ["curAnimals"];
			humans = (int)PhotonNetwork.room.customProperties ["curHumans"];

			// If the last player of a team leaves
			if (animals == 0 || humans == 0) {
				if (GameManager.instance) {
					// If in an actual game
					if (GameManager.instance.inGame) {
						// Display humans win
						if (animals == 0) {
							GameManager.instance.phoView.RPC ("EndGame", PhotonTargets.AllBuffered, "Humans");
						} else {
							GameManager.instance.phoView.RPC ("EndGame", PhotonTargets.AllBuffered, "Animals");
						}
					} else {
						phoView.RPC ("StopCountdown", PhotonTargets.All);
					}
				} 
			}

			phoView.RPC ("UpdateQuickplayLobby", PhotonTargets.All);

			int inGameStatus = (int)PhotonNetwork.room.customProperties ["inGame"];

			if (inGameStatus == 0) {
				CheckStartCountdown (); // This function checks whether or not we can start, and if so, kicks off countdown co-routine
			}
		}
	}

	#region Fail to Room Find
	/// <summary>
	/// Retries nine times through WaitThenJoin, and the tenth failure creates a new room in the
	/// current lobby. The room lists only inGame to the lobby, which is the property the
	/// random-join filter matches on, and it is named "Game" plus a GUID so names do not clash.
	/// </summary>
	void OnPhotonRandomJoinFailed() {
		if (endSearch) {
			endSearch = false;
			return;
		}
		failCount++;
		if (failCount < 10) {
			// Start a co-routine to wait a moment, then rejoin
			StartCoroutine (WaitThenJoin ());
		} else {
			if(PhotonNetwork.lobby.Name == "Quickplay"){

				RoomOptions roomOptions = new RoomOptions ();
				roomOptions.CustomRoomPropertiesForLobby = new string[]{ "inGame" };
				roomOptions.CustomRoomProperties = new Hashtable { { "curAnimals", 0 }, { "curHumans", 0 }, { "inGame", 0 } };
				roomOptions.MaxPlayers = maxPlayers;
				// The room starts with zero counts; OnJoinedRoom then sets the creator's side and
				// count to 1.
				PhotonNetwork.CreateRoom ("Game" + System.Guid.NewGuid ().ToString (), roomOptions, PhotonNetwork.lobby);

			} else if (PhotonNetwork.lobby.Name == "AnimalBrawl") {

				RoomOptions roomOptions = new RoomOptions ();
				roomOptions.CustomRoomPropertiesForLobby = new string[]{ "inGame" };
				roomOptions.CustomRoomProperties = new Hashtable { { "curAnimals", 0 }, { "inGame", 0 } };
				roomOptions.MaxPlayers = maxPlayers;
				PhotonNetwork.CreateRoom ("Game" + System.Guid.NewGuid ().ToString (), roomOptions, PhotonNetwork.lobby);

			}
		}
	}

	/// <summary>
	/// Waits 0.4 to 0.5 seconds frame by frame so that a quit during the wait can cancel the retry.
	/// Retries at failCount 1 to 4 keep the inGame 0 filter. Retries at 5 to 9 join any room in the
	/// lobby, which may already be in a match and would make this client a spectator.
	/// </summary>
	IEnumerator WaitThenJoin() {
		float wait = Random.Range(.4f, .5f);
		float timer = 0;
		while (timer < wait) {
			if (endSearch) {
				endSearch = false;
				yield break;
			}
			timer += Time.deltaTime;
			yield return null;
		}
		Debug.Log("Searching again");
		if (failCount < 5) {
			if (PhotonNetwork.lobby.Name == "Quickplay" || PhotonNetwork.lobby.Name == "AnimalBrawl") {
				Hashtable hash = new Hashtable ();
				hash.Add ("inGame", 0);
				PhotonNetwork.JoinRandomRoom (hash, maxPlayers);
			}
		} else if (failCount >= 5 && failCount < 10) {
			if (PhotonNetwork.lobby.Name == "Quickplay" || PhotonNetwork.lobby.Name == "AnimalBrawl") {
				PhotonNetwork.JoinRandomRoom ();
			}
		}
	}
#endregion

	#region Countdown Methods

	/// <summary>
	/// Entry point after any change to the roster. Only the master checks the counts and broadcasts
	/// start or stop, so every client follows one decision; a locked countdown hides the quit
	/// buttons on whichever client calls this.
	/// </summary>
	public void CheckStartCountdown () {

		if (lockCountdown) {
			DisableQuitButtons ();
		} 

		// No one should call this on non-master clients, but if they did it wouldn't change anything
		if (PhotonNetwork.isMasterClient) {
			if (PhotonNetwork.lobby.Name == "Quickplay") {
				// Gets latest amounts
				CheckQuickPlayCountdown ();
			} else if (PhotonNetwork.lobby.Name == "AnimalBrawl") {
				// Gets latest amount
				CheckAnimalBrawlCountdown ();
			}
		}
	}

	/// <summary>
	/// A Quickplay match needs both sides present and, unless the vote has locked the countdown, at
	/// least four players. For example, 3 humans and 1 animal start it, while 4 humans and 0
	/// animals stop it even when locked.
	/// </summary>
	private void CheckQuickPlayCountdown() {
		int animals = (int)PhotonNetwork.room.customProperties ["curAnimals"];
		int humans = (int)PhotonNetwork.room.customProperties ["curHumans"];

		if (animals > 0 && humans > 0) {
			if (animals + humans >= 4 || lockCountdown) {
				// The master's remaining time goes along so that other clients on a locked
				// countdown jump to it.
				phoView.RPC ("StartCountdown", PhotonTargets.All, 10f, countdownTimer, lockCountdown);
			} else {
				phoView.RPC ("StopCountdown", PhotonTargets.All);
			}
		} else {
			phoView.RPC ("StopCountdown", PhotonTargets.All);
		}
	}

	private void CheckAnimalBrawlCountdown(){
		int animals = (int)PhotonNetwork.room.customProperties ["curAnimals"];

		// Brawl needs at least four animals unless the vote has locked the countdown.
		if (animals >= 4 || lockCountdown) {
			phoView.RPC ("StartCountdown", PhotonTargets.All, 10f, countdownTimer, lockCountdown);
		} else {
			phoView.RPC ("StopCountdown", PhotonTargets.All);
		}
	}

	[PunRPC]
	public void StartCountdown (float time, float mastersTime, bool locked) {
		// Runs on every client. When unlocked, the timer restarts at the given time, so each join
		// before the vote restarts the count from 10. When locked, it follows the master's
		// remaining seconds. Only the first call starts the coroutine; later calls just set the
		// timer it reads.
		lockCountdown = locked;
		if (locked == false) {
			EnableQuitButtons ();
		} else {
			DisableQuitButtons ();
		}

		if (locked == false) {
			countdownTimer = time;
		}

		skyBox.stopAtNight = true;
		waitingText.SetActive (false);

		if (!countingDown) {
			if (locked == false) {
				countdownTimer = time;
			} else {
				countdownTimer = mastersTime;
			}
			countdownRoutine = StartCoroutine (Countdown ());
		} else if (locked == false) {
			countdownTimer = time;
		} else {
			countdownTimer = mastersTime;
		}
	}

	[PunRPC]
	public void StopCountdown () {
		// Stopped at once, so a start that arrives before the next frame runs one countdown, not two
		if (countdownRoutine != null) {
			StopCoroutine (countdownRoutine);
		}
		// Clearing both flags puts the lobby back to waiting, so the next start begins unlocked at
		// 10 seconds.
		countdownTimer = 10f;

		countingDown = false;
		lockCountdown = false;
		waitingText.SetActive(true);
		countdown.text = string.Empty;
		EnableQuitButtons ();
	}

	/// <summary>
	/// Counts down by frame time and shows whole seconds, so 2.7 shows 2. Below three seconds the
	/// quit buttons are hidden, so players cannot leave in the last moments before the match loads.
	/// </summary>
	IEnumerator Countdown() {
		countingDown = true;

		while (countdownTimer > 0) {
			countdownTimer -= Time.deltaTime;
			if (countdownTimer < 3f) {
				if (!disabledQuits) {
					DisableQuitButtons ();
				}
			}
			countdown.text = ((int)countdownTimer).ToString();
			yield return null;
		}

		// Every client clears the vote state. Only the master recounts, marks the room in game so
		// it drops out of inGame 0 searches, and sends the buffered start RPC for the mode.
		countingDown = false;
		countdown.text = string.Empty;

		ResetReadyStuff ();
 
		if (PhotonNetwork.isMasterClient) {
			//REFRESH CUSTOM PROPERTIES 
			RecountRoomInfo();
			PhotonNetwork.room.SetCustomProperties (new Hashtable{ { "inGame", 1 } });

			if (PhotonNetwork.lobby.Name == "Quickplay") {
				phoView.RPC ("StartQuickplay", PhotonTargets.AllBufferedViaServer);
			} else if (PhotonNetwork.lobby.Name == "AnimalBrawl") {
				phoView.RPC ("StartAnimalBrawl", PhotonTargets.AllBufferedViaServer);
			} else if (PhotonNetwork.lobby.Name == "Public" || PhotonNetwork.lobby.Name == "Private") {
				string mode = (string)PhotonNetwork.room.customProperties ["mode"];
				if (mode == "Classic") {
					phoView.RPC ("StartQuickplay", PhotonTargets.AllBufferedViaServer);
				} else if (mode == "Brawl") {
					phoView.RPC ("StartAnimalBrawl", PhotonTargets.AllBufferedViaServer);
				}
			}
		}
	}


	/// <summary>
	/// Puts both vote buttons back to their unvoted look and hides them; the roster redraw shows
	/// the right one again. GetComponentInChildren with true still finds the label, because the
	/// button was just deactivated.
	/// </summary>
	void ResetReadyStuff() {
		lockCountdown = false;

		if (playersReady != null) {
			playersReady.Clear ();
		}
		countdownTimer = 10f;

		quickplayReady.gameObject.SetActive (false);
		quickplayReady.interactable = true;
		Text quickplayReadyText = quickplayReady.GetComponentInChildren<Text> (true);
		quickplayReadyText.text = "Vote to Start";
		quickplayReadyText.fontSize = 35;
		
		animalbrawlReady.gameObject.SetActive (false);
		animalbrawlReady.interactable = true;
		Text animalReadyText = animalbrawlReady.GetComponentInChildren<Text> (true);
		animalReadyText.text = "Vote to Start";
		animalReadyText.fontSize = 35; 
	}

	/// <summary>
	/// Clears the local lobby state on quitting, so the next search hands out team numbers from 0
	/// and starts with an empty roster.
	/// </summary>
	public void ResetMe() {
		countdown.text = string.Empty;
		waitingText.SetActive (false);
		searchingText.SetActive (false);
		playerID = 0;
		failCount = 0;
		teamControl = true;
		ResetReadyStuff ();

		for (int i = 0; i < humansInQuickplay.Length; i++) {
			humansInQuickplay [i].text = string.Empty;
			humansInQuickplay [i].color = defaultTextColor;
		}
		for (int i = 0; i < animalsInQuickplay.Length; i++) {
			animalsInQuickplay [i].text = string.Empty;
			animalsInQuickplay [i].color = defaultTextColor;
		}
		for (int i = 0; i < animalsInBrawl.Length; i++) {
			animalsInBrawl [i].text = string.Empty;
			animalsInBrawl [i].color = defaultTextColor;
		}
	}
#endregion

	#region Animal Brawl Methods

	[PunRPC]
	public void StartAnimalBrawl() {
		// Unlike the Classic path, the menus are switched before the fade and scene load.
		DisableQuitButtons();

		mainMenu.SetActive (false);
		inGameMenu.SetActive (true);
		StartCoroutine(AnimalBrawlSpawn ("MapModeling 1"));
	}

	[PunRPC]
	public void ChooseWeather(int input) {
		
	}

	IEnumerator AnimalBrawlSpawn(string map){

		menuFader.FadeNow (0);

		if (joinedAsSpectator) {
			// Then the queue is paused for everyone before the load, so incoming messages wait
			// until the map is ready.
			PhotonNetwork.isMessageQueueRunning = false;
		}

		PhotonNetwork.isMessageQueueRunning = false;
		yield return new WaitForSeconds (2f);
		SceneManager.LoadScene (map);
		skyBox.CycleProgress = 50;

		while (!levelIsLoaded) {
			yield return null;
		}
		levelIsLoaded = false;
		yield return new WaitForSeconds (.25f);

		PhotonNetwork.isMessageQueueRunning = true;

		if (!joinedAsSpectator) {
			PhotonNetwork.player.SetCustomProperties (new Hashtable{ { "spectating", null } });
			// The team number given on joining picks this player's brawl spawn and dummy; every
			// non-spectating player must have a teamNumber property here or the cast fails.
			AnimalManager.instance.SpawnAnimalBrawl ((int)PhotonNetwork.player.customProperties ["teamNumber"]);
			AnimalManager.instance.SpawnDummy ((int)PhotonNetwork.player.customProperties ["teamNumber"]);
		} else {
			Spectate ();
			joinedAsSpectator = false;
		}

		// Only the master rolls the weather and starts the brawl through GameManager, buffered for
		// later joiners.
		if (PhotonNetwork.isMasterClient) {
			phoView.RPC ("ChooseWeather", PhotonTargets.AllBuffered, Random.Range (0, 100));
			GameManager.instance.phoView.RPC ("StartAnimalBrawlRPC", PhotonTargets.AllBuffered);
		}
	}

	void AnimalBrawlDisconnect(PhotonPlayer player) {
		// The stored count is decremented and then replaced by a recount over the current players,
		// and the recounted value decides the outcome.
		int animals = (int)PhotonNetwork.room.customProperties ["curAnimals"];
		PhotonNetwork.room.SetCustomProperties (new Hashtable{ { "curAnimals", animals - 1 } });
		RecountRoomInfo ();

		animals = (int)PhotonNetwork.room.customProperties ["curAnimals"];
		int inGame = (int)PhotonNetwork.room.customProperties ["inGame"];
		// With one animal left during a running match that is not already over, EndGame is sent
		// carrying this master's own player name. Outside a match the roster redraws and the
		// countdown is checked again, whatever the count.
		if (animals == 1) {
			if (inGame == 1 && !GameManager.instance.gameOver) {
				GameManager.instance.phoView.RPC ("EndGame", PhotonTargets.AllBuffered, PhotonNetwork.player.name);
				// The last animal wins
			} else if (inGame == 0) {
				phoView.RPC ("UpdateAnimalBrawlLobby", PhotonTargets.All);
				CheckStartCountdown ();
			}
		} else {
			if (inGame == 0) {
				phoView.RPC ("UpdateAnimalBrawlLobby", PhotonTargets.All);
				CheckStartCountdown ();
			}
		}
	}

	#endregion

	#region Quit Methods

	/// <summary>
	/// leftLobby lets OnLeftRoom finish the exit once Photon confirms it, and endSearch cancels any
	/// pending random-join retry. Outside a room the exit runs at once.
	/// </summary>
	public void QuitALobby() {
		leftLobby = true;
		endSearch = true;
		ResetMe();
		if(PhotonNetwork.inRoom){
			PhotonNetwork.LeaveRoom();
		} else {
			LeaveLobby ();
		}
	}



	/// <summary>
	/// Stops any countdown, clears the team property by setting it to null, reloads the menu scene
	/// with the lobby music and opens menu 1.
	/// </summary>
	void LeaveLobby() {
		EnableQuitButtons ();
		leftLobby = false;
		StopCountdown();
		waitingText.SetActive(false);
		searchingText.SetActive (false);
		countdown.text = string.Empty;
		PhotonNetwork.player.SetCustomProperties (new Hashtable { { "team", null } });

		SceneManager.LoadScene ("MapModeling");
		aud.clip = lobbySong;
		aud.Play();

		MenuController.instance.ChangeMenu (1);
	}
	void OnLeftRoom () {
		if (leftLobby) {
			LeaveLobby ();
		}
	}

	#endregion

	#region Spectating Method

	public void Spectate() {
		// The camera is placed 250 units above the origin, looking straight down.
		Instantiate (spectateCam, new Vector3(0, 25 * 10, 0), Quaternion.Euler(90, 0, 0));
	}

	#endregion

	#region Custom Game Methods


	/// <summary>
	/// mode, map, p and inGame are listed to the lobby so the room browser and password check can
	/// read them without joining. The max-players text must parse as an integer, or int.Parse
	/// throws.
	/// </summary>
	public void CreateCustomGame() {
		RoomOptions ro = new RoomOptions();
		ro.IsVisible = true;
		ro.IsOpen = true;
		ro.CustomRoomPropertiesForLobby = new string[]{ "mode", "map", "p", "inGame" };
		ro.MaxPlayers = (byte)int.Parse (maxP.text);
		ro.CustomRoomProperties = new Hashtable { { "mode", gameMode.text }, { "map", map.text }, { "p", password.text }, { "inGame", 0}, { "curHumans", 0}, { "curAnimals", 0 } };

		if (gameName.text == string.Empty) {
			gameName.text = "Unnamed Game";
		}

		// The lobby, Private or Public, decides which list shows the room. The GUID suffix keeps
		// room names unique and is cut off again when the name is shown in the lobby.
		if (privateGame.isOn) {
			PhotonNetwork.CreateRoom (gameName.text + System.Guid.NewGuid ().ToString (), ro, new TypedLobby ("Private", LobbyType.Default));
		} else {
			PhotonNetwork.CreateRoom (gameName.text + System.Guid.NewGuid ().ToString (), ro, new TypedLobby ("Public", LobbyType.Default));
		}

		while (modeText.text.text != gameMode.text) {
			modeText.NextName ();
		}
			
	}

	public void JoinCustomGame(string roomName) {
		PhotonNetwork.JoinRoom (roomName);
	}

	/// <summary>
	/// Compares the typed password with the one the caller passes in; if they do not match, nothing
	/// happens.
	/// </summary>
	public void JoinCustomPrivateGame(string correctPass, string roomName) {
		if (privatePassField.text == correctPass) {
			PhotonNetwork.JoinRoom (roomName);
		}

	}

	/// <summary>
	/// A new master takes over numbering: playerID becomes one above the highest teamNumber in the
	/// room, so 0, 1 and 3 give 4 and later joiners reuse none of them. Every player needs a
	/// teamNumber property here, or the cast fails.
	/// </summary>
	void OnMasterClientSwitched( PhotonPlayer newMasterClient) {

		// If you're the new master
		if (PhotonNetwork.isMasterClient) {
			// Have to determine new ID
			PhotonPlayer[] players = PhotonNetwork.playerList;
			int newID = 0;
			for (int i = 0; i < players.Length; i++) {

				int playerTID = (int)players [i].customProperties ["teamNumber"];
				if (playerTID > newID) {
					newID = playerTID;
				}
			}
			playerID = newID + 1;

			// In custom rooms outside a countdown, the new master takes the mode and team controls
			// and sends the team-control state to everyone again.
			if ((PhotonNetwork.lobby.Name == "Public" || PhotonNetwork.lobby.Name == "Private") && !countingDown) {
				EnableCustomButtons ();
				phoView.RPC ("ImInControl", PhotonTargets.All, !controlTeams.isOn);
			}
		}
	}

	public void EnableCustomButtons() {
		for (int i = 0; i < switchModeButts.Length; i++) {
			switchModeButts [i].gameObject.SetActive (true);
			switchModeButts [i].interactable = true;
		}
			
		controlTeams.interactable = true;
		controlTeams.gameObject.SetActive (true);
	}

	void DisableCustomButtons() {
		for (int i = 0; i < switchModeButts.Length; i++) {
			switchModeButts [i].interactable = false;
			switchModeButts [i].gameObject.SetActive (false);
		}
		controlTeams.interactable = false;
		controlTeams.gameObject.SetActive (false);
	}

	// This disables them temporarily to ensure that the server has enough time to sync before another click
	void TempDisableCustomButtons() {
		for (int i = 0; i < switchModeButts.Length; i++) {
			switchModeButts [i].interactable = false;
		}
		controlTeams.interactable = false;
	}

	// Checks the current mode
	public void SwitchGameMode() {
		// Reads the mode the master has cycled the label to, stores it in the room and tells
		// everyone to switch, while the buttons pause for one second.
		string mode = modeText.text.text;

		StartCoroutine (TempDisableButtons ());

		PhotonNetwork.room.SetCustomProperties (new Hashtable{ {"mode", mode}});
		phoView.RPC ("SwitchGameModeRPC", PhotonTargets.All, mode);
	}

	IEnumerator TempDisableButtons() {
		TempDisableCustomButtons ();
		yield return new WaitForSeconds (1f);
		EnableCustomButtons ();
	}

	[PunRPC]
	public void SwitchGameModeRPC(string gameMode) {
		// In Classic, the master alternates sides by player-list order, even positions animal and
		// odd human, so four players become animal, human, animal, human. In Brawl, each client
		// sets itself to animal and redraws the brawl roster.
		while (modeText.text.text != gameMode) {
			modeText.NextName ();
		}

		if (gameMode == "Classic") {
			MenuController.instance.ActivateMenu (MenuController.QUICKPLAYLOBBY);
			MenuController.instance.DeactivateMenu (MenuController.ANIMALBRAWL);
			if (teamControl) {
				switchTeams.interactable = true;
			}

			if (PhotonNetwork.isMasterClient) {
				PhotonPlayer[] players = PhotonNetwork.playerList;
				for (int i = 0; i < players.Length; i++) {
					if (i % 2 == 0) {
						phoView.RPC ("SendTeam", players [i], "animal", -1);
					} else {
						phoView.RPC ("SendTeam", players [i], "human", -1);
					}
				}
			}



		} else if (gameMode == "Brawl") {
			PhotonNetwork.player.SetCustomProperties (new Hashtable{ { "team", "animal" } });

			MenuController.instance.ActivateMenu (MenuController.ANIMALBRAWL);
			MenuController.instance.DeactivateMenu (MenuController.QUICKPLAYLOBBY);

			UpdateAnimalBrawlLobby ();
			switchTeams.interactable = false;
		}


	}

	[PunRPC]
	public void ReceiveTeamSwitch() {
		// Runs on the master and picks which roster redraw to broadcast from its own mode label.
		if(modeText.text.text == "Classic"){
			
			phoView.RPC ("UpdateQuickplayLobby", PhotonTargets.All);

		} else if (modeText.text.text == "Brawl") {

			phoView.RPC ("UpdateAnimalBrawlLobby", PhotonTargets.All);

		}

	}

	/// <summary>
	/// Custom games skip the player-count rule: a locked three-second countdown starts on every
	/// client.
	/// </summary>
	public void StartCustom() {
		DisableCustomButtons();
		RecountRoomInfo ();
		phoView.RPC ("StartCountdown", PhotonTargets.All, 3f, 3f , true);
	}

	#endregion

	/// <summary>
	/// Calls SendTeam locally rather than as an RPC, which keeps the team number and routes the
	/// redraw through the master. A player with no team does nothing.
	/// </summary>
	public void SwitchTeamsCustom() {
		string team = (string)PhotonNetwork.player.customProperties ["team"];
		if (team == "animal") {
			SendTeam ("human", -1);
		} else if (team == "human") {
			SendTeam ("animal", -1);
		}
	}

	#region Quit Button Control

	/// <summary>
	/// Also hides every classic kick and switch button. classicSwitchButts is read with the same
	/// index bounds, so it must be at least as long as classicKickButts.
	/// </summary>
	void DisableQuitButtons() {
		disabledQuits = true;
		for (int i = 0; i < quitButtons.Length; i++) {
			quitButtons [i].gameObject.SetActive (false);
		}

		for (int i = 0; i < classicKickButts.Length; i++) {
			classicKickButts [i].gameObject.SetActive (false);
			classicSwitchButts [i].gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Kick and switch buttons are not brought back here; the next roster redraw shows them again.
	/// </summary>
	void EnableQuitButtons() {
		disabledQuits = false;
		for (int i = 0; i < quitButtons.Length; i++) {
			quitButtons [i].gameObject.SetActive (true);
		}
	}

	#endregion


	void OnDisconnectedFromPhoton() {
		Debug.Log (PhotonNetwork.inRoom + " is in room");
		// A GameManager instance means a match scene is loaded, and that picks the message; the
		// in-game menu controller then handles the return.
		if (GameManager.instance) {
			StartCoroutine (DebugText ("You have disconnected."));
		} else {
			StartCoroutine (DebugText ("Could not connect to server."));
		}

		InGameMenuController.instance.restart = true;
		InGameMenuController.instance.OnLeftRoom ();

	}

	/// <summary>
	/// Shows the message for five seconds, then clears the label.
	/// </summary>
	IEnumerator DebugText(string text) {
		debugText.text = text;
		yield return new WaitForSeconds (5f);
		debugText.text = string.Empty;
	}

	void OnFailedToConnectToPhoton() {
		StartCoroutine (DebugText ("Could not connect to server."));
	}

	#region Master Stuff

	/// <summary>
	/// Kick runs only on the target, which then leaves through QuitALobby just as if it had quit by
	/// itself.
	/// </summary>
	public void KickOther(PhotonPlayer toKick) {
		phoView.RPC ("Kick", toKick);
	}

	[PunRPC]
	public void Kick() {
		QuitALobby ();
		StartCoroutine (DebugText ("You have been kicked."));
	}

	/// <summary>
	/// Sent only to the others, because the master is not bound by its own team-control toggle.
	/// </summary>
	public void ControlTeams() {
		phoView.RPC ("ImInControl", PhotonTargets.Others, !controlTeams.isOn);
	}

	[PunRPC]
	public void ImInControl(bool yes) {
		if (yes) {
			teamControl = false;
			switchTeams.interactable = false;
		} else {
			teamControl = true;
			string mode = (string)PhotonNetwork.room.customProperties ["mode"];
			if (mode == "Classic") {
				switchTeams.interactable = true;
			}
		}
	}

	#endregion

	#region Ready Stuff

	/// <summary>
	/// The vote is buffered so that players who join later still learn who voted. The button is
	/// locked on this client and reads "Voted!".
	/// </summary>
	public void SetReady() {
		phoView.RPC ("TellOthersReady", PhotonTargets.AllBuffered, PhotonNetwork.player);

		if (PhotonNetwork.lobby.Name == "Quickplay") {
			quickplayReady.interactable = false;
			Text t = quickplayReady.GetComponentInChildren<Text> ();
			t.text = "Voted!";
			t.fontSize = 50;
		} else if (PhotonNetwork.lobby.Name == "AnimalBrawl") {
			animalbrawlReady.interactable = false;
			Text t = animalbrawlReady.GetComponentInChildren<Text> ();
			t.text = "Voted!";
			t.fontSize = 50;
		}
	}

	[PunRPC]
	public void TellOthersReady(PhotonPlayer player) {
		if (playersReady == null) {
			playersReady = new List<PhotonPlayer> ();
		}
		playersReady.Add (player);
		if (PhotonNetwork.lobby.Name == "Quickplay") {
			UpdateQuickplayLobby ();
		} else if (PhotonNetwork.lobby.Name == "AnimalBrawl") {
			UpdateAnimalBrawlLobby ();
		}

		if (PhotonNetwork.isMasterClient) {
			CheckReadyPlayers ();
		}
	}

	/// <summary>
	/// Only players still in the room count. The vote passes with 3 or more votes among 4 or more
	/// players, or with every player voting when there are at least 2; so 3 of 5 passes and 2 of 3
	/// does not. When it passes, the master locks the countdown once and sends its remaining time.
	/// </summary>
	void CheckReadyPlayers() {
		PhotonPlayer[] players = PhotonNetwork.playerList;
		int readyPlayers = 0;

		if (playersReady != null) {
			for (int i = 0; i < players.Length; i++) {
				if (playersReady.Contains (players [i])) {
					readyPlayers++;
				}
			}
		}

		if (readyPlayers >= 3 && players.Length >= 4 || readyPlayers == players.Length && players.Length >= 2) {
			if (!lockCountdown) {
				lockCountdown = true;
				phoView.RPC ("StartCountdown", PhotonTargets.All, 10f, countdownTimer, lockCountdown);
			}
		}
	}

	#endregion
}
#endregion
