/*
 * Keeps one panel of `menus` visible at a time, remembers its index, and, when `autoSelect` is on,
 * hands the matching `firstSelected` entry to the event system so a controller can navigate. Start
 * shows `startMenu` and keeps the first instance as the static `instance`; any later copy destroys
 * its parent. Enabling or disabling this object shows or hides every `disableWith` object.
 * StartAutoSelection and StopAutoSelection switch between controller selection and a visible
 * cursor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;


public class MenuController : MonoBehaviour {

	public static int QUICKPLAYLOBBY = 6;
	public static int ANIMALBRAWL = 7;
	public static int CUSTOM = 8;

	public static MenuController instance;

	public int startMenu;
	public GameObject[] menus;
	public GameObject[] firstSelected;
	public EventSystem e;
	public GameObject[] disableWith;

	int currentMenu;

	public bool autoSelect;



	// Use this for initialization
	void Start () {
		ChangeMenu (startMenu);

		//ifthis is the first instance --make it the Singleton
		if (instance == null) {
			instance = this;
			// The parent's PhotonView gets a fixed view ID of 999 on every client running this.
			transform.parent.GetComponent<PhotonView> ().viewID = 999;
		} else if (instance != null) {
			Destroy (transform.parent.gameObject);
		}
	}

	void SelectGameButton(){
		Button[] buttons = menus [currentMenu].GetComponentsInChildren<Button> ();
		for (int i = 0; i < buttons.Length; i++) {
			// Only the first active button is selected; with none active, the selection stays as
			// it was.
			if (buttons [i].gameObject.activeSelf) {
				e.SetSelectedGameObject(buttons [i].gameObject);
				break;
			}
		}
	}

	void DeactivateAll(){
		for (int i = 0; i < menus.Length; i++) {
			menus [i].SetActive (false);
		}
	}

	void OnEnable(){
		e.SetSelectedGameObject (firstSelected [currentMenu]);
		for (int i = 0; i < disableWith.Length; i++) {
			disableWith [i].SetActive (true);
		}
	}

	public void ChangeMenu(int menu){
		DeactivateAll ();
		menus [menu].SetActive (true);
		currentMenu = menu;
		// Menus past the end of `firstSelected` are shown without a selection, e.g. with three
		// entries, ChangeMenu(4) shows menu 4 only.
		if (menu < firstSelected.Length && autoSelect == true) {
			e.SetSelectedGameObject (firstSelected [menu]);
		}
	}

	public void ActivateMenu(int id){
		menus [id].SetActive (true);
	}

	public void DeactivateMenu(int id){
		menus [id].SetActive (false);
	}

	public void StartAutoSelection(){
		e.SetSelectedGameObject (firstSelected [currentMenu]);
		autoSelect = true;
		Cursor.visible = false;
	}

	public void StopAutoSelection(){
		e.SetSelectedGameObject (null);
		autoSelect = false;
		Cursor.lockState = CursorLockMode.None;
		Cursor.visible = true;
	}

	public void Restart(){
		//Go through all DontDestroyOnLoad objects and destroy them on reset
		GameObject[] allObjs = (GameObject[])FindObjectsOfType (typeof(GameObject));
		// This destroys every GameObject found, this one included, before "Main" is reloaded.
		for (int i = 0, length = allObjs.Length; i < length; i++) {
			Destroy (allObjs [i]);
		}
		SceneManager.LoadScene ("Main");
	}

	public void QuitGame(){
		Application.Quit ();
	}

	void OnDisable(){
		for (int i = 0; i < disableWith.Length; i++) {
			disableWith [i].SetActive (false);
		}
	}

	//epecially for disconnect
	public void ResetMe(){
		for (int i = 0; i < disableWith.Length; i++) {
			disableWith [i].SetActive (true);
		}
		ChangeMenu (0); 
		gameObject.SetActive (true);
		e.SetSelectedGameObject (firstSelected [0]);
	}
}
