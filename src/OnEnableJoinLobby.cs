/*
 * Lobby browser panel. Enabling it joins the "Public" lobby through the network manager. When
 * Photon reports the joined lobby, the controlled objects appear and that lobby's tab button is
 * disabled. Each room list update destroys the old rows and builds new ones from `customTemplate`
 * inside `content`. Public rows join directly, while private rows open a password-and-join button.
 * Disabling the panel leaves the lobby, hides everything and destroys the rows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class OnEnableJoinLobby : MonoBehaviour{

	public Button publicBtn;
	public Button privateBtn;
	public GameObject[] objsToControl;
	public RectTransform content;
	public GameObject customTemplate;

	RoomInfo[] roomList;
	List<GameObject> games;
	
	public GameObject passAndJoinButton;
	public Button joinPass;
	string gameToJoin;

	void OnEnable(){
		ZooicideNetworkManager.instance.JoinLobbyByName ("Public");
	}


	void OnDisable(){
		PhotonNetwork.LeaveLobby ();
		DeactivateAll ();
	}

	void OnJoinedLobby()
	{
		if (PhotonNetwork.lobby.Name == "Public") {
			ActivateAll ();
			publicBtn.interactable = false;
			privateBtn.interactable = true;
		}
		if (PhotonNetwork.lobby.Name == "Private") {
			ActivateAll ();
			privateBtn.interactable = false;
			publicBtn.interactable = true;
		}
	}

	void DeactivateAll(){
		for (int i = 0; i < objsToControl.Length; i++) {
			objsToControl [i].SetActive (false);
		}
		passAndJoinButton.SetActive (false);
		ClearGameList ();
	}

	void ActivateAll(){
		for (int i = 0; i < objsToControl.Length; i++) {
			objsToControl [i].SetActive (true);
		}
	}

	void ClearGameList(){
		// `games` stays null until the first room list update, so this check covers a disable
		// before any rows exist.
		if (games != null) {
			for (int i = 0; i < games.Count; i++) {
				Destroy (games [i]);
			}
			games.Clear ();
		}
	}
			

	void OnReceivedRoomListUpdate()
	{
		roomList = PhotonNetwork.GetRoomList ();
		ClearGameList ();
		UpdateContent ();
	}

	//builds one entry per open room in the list and wires its join button
	void UpdateContent(){
		games = new List<GameObject> ();

		// The height counts every room, full ones included, at 50 per room plus 100; e.g. 4 rooms
		// give 300.
		Vector2 sizeDelta = new Vector2(0f, 50*roomList.Length + 100);

		content.sizeDelta = sizeDelta;

		// With a height of 300, the first row sits at 300/2 - 50 = 100, and later rows at 50, 0
		// and -50.
		int startLoc = (int)sizeDelta.y / 2 - 50;
		int x = 15;
		int deltaY = 50;

		for (int i = 0; i < roomList.Length; i++) {
				if (roomList [i].playerCount < roomList[i].maxPlayers) {
					GameObject newCustomGame = Instantiate (customTemplate, content);
					Text gameName = newCustomGame.transform.GetChild (0).GetComponent<Text> ();
					Text gameMode = newCustomGame.transform.GetChild (1).GetComponent<Text> ();
					Text gamePeople = newCustomGame.transform.GetChild (2).GetComponent<Text> ();
					Text gameMap = newCustomGame.transform.GetChild (3).GetComponent<Text> ();
					Button gameBtn = newCustomGame.transform.GetChild (4).GetComponent<Button> ();

					// The displayed name drops the last 36 characters; a shorter name makes
					// Substring throw ArgumentOutOfRangeException.
					gameName.text = roomList [i].name.Substring (0, roomList [i].name.Length - 36);
					ExitGames.Client.Photon.Hashtable customProp = roomList [i].customProperties;
					gameMode.text = (string)customProp ["mode"];
					gamePeople.text = roomList [i].playerCount + "/" + roomList [i].maxPlayers;
					gameMap.text = (string)customProp ["map"];

					// These are copied into locals inside the loop so that each click handler
					// captures its own room's name and password.
					string name = roomList [i].name;
					string pass = (string)roomList [i].customProperties ["p"];
					if (PhotonNetwork.lobby.Name == "Public") {
						// Clearing the listeners first removes any handlers that came from the
						// template.
						gameBtn.onClick.RemoveAllListeners ();
						gameBtn.onClick.AddListener (() => {
							ZooicideNetworkManager.instance.JoinCustomGame (name);
						});
					} else {
						gameBtn.onClick.RemoveAllListeners ();
						gameBtn.onClick.AddListener (() => {
							ActivatePasswordField(pass, name);
						});
					}
					newCustomGame.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (x, startLoc);
					startLoc -= deltaY;
					games.Add (newCustomGame);
				}
		}
	}

	void ActivatePasswordField(string correctPass, string name){
		gameToJoin = name;
		passAndJoinButton.SetActive (true);
		joinPass.onClick.RemoveAllListeners ();
		joinPass.onClick.AddListener (() => {
			// The stored password goes to the network manager along with the room name; this
			// handler uses the captured name, not `gameToJoin`.
			ZooicideNetworkManager.instance.JoinCustomPrivateGame (correctPass, name);
		});
	}
}
