	/*
	 * Drives a free-flying spectator camera that can also cycle through each SyncCameraRot in the
	 * scene. Update moves and turns the camera from Player1Input and toggles the pause menu. On
	 * jump it calls ChangeSpectate, which starts Switch to fly to and parent under the next
	 * target, or BackToStart to return to spawnSpot after the last one. spectateId, watching and
	 * switching are shared between Update and these coroutines, and switching blocks a new change
	 * until the current flight ends.
	 */
	using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SpectateCam : MonoBehaviour
{
	public Rigidbody rb;
	public Collider c;
	Player1Input myInput;
	float speed = 10;
	float rotY;
	float rotX;
	public Transform spawnSpot;
	public Canvas canvas;
	public Text playerText;
	public Text debugText;
	bool paused;
	SyncCameraRot[] camerasToSpectate;
	/// <summary>
	/// Index of the next target. After a Switch it is one past the watched target, and it equals
	/// the array length once all targets have been visited.
	/// </summary>
	int spectateId;
	/// <summary>
	/// While true, mouse input does not turn the camera, so a parented camera keeps the target's
	/// view.
	/// </summary>
	bool watching;

	bool lockCursor;
	bool switching;

	
	// Start is called before the first frame update
	void Start()
	{
		myInput = Player1Input.instance;
		Vector3 rot = transform.localRotation.eulerAngles;
		rotY = rot.y;
		rotX = rot.x;
		camerasToSpectate = FindObjectsOfType<SyncCameraRot>();
	}

	// Update is called once per frame
	void Update()
	{

	
		// Velocity is rebuilt from input every frame, so the camera stops when no key is held.
		// With shift held, the speed of 10 becomes 50.
		rb.velocity = (myInput.rightButton * transform.right + myInput.forwardButton * transform.forward) * speed;
		if (myInput.shiftButton)
			rb.velocity *= 5;

		float x = myInput.mouseX;
		float y = -myInput.mouseY;
		if (!paused && !watching)
		{
			rotY += x;
			rotX += y;
			transform.rotation = Quaternion.Euler(rotX, rotY, 0);
		}

		// Targets may not exist yet at Start, so the search repeats each frame until at least one
		// is found.
		if (camerasToSpectate.Length == 0)
		{
			camerasToSpectate = FindObjectsOfType<SyncCameraRot>();
			SetDebugText();
		}

		if (Player1Input.instance.jumpButton)
		{
			ChangeSpectate();

		}

		// Opening the pause menu frees the cursor and makes the body kinematic so it stops moving.
		if (Player1Input.instance.startButton)
		{

			if (InGameMenuController.instance.pauseMenuOpen)
			{
				InGameMenuController.instance.ChangeMenu(0);
				InGameMenuController.instance.pauseMenuOpen = false;
				Player1Input.instance.UnpauseInput();
				SetCursorLock(true);
				paused = false;
				rb.isKinematic = false;
				
				return;
			}
			InGameMenuController.instance.ChangeMenu(1);
			InGameMenuController.instance.pauseMenuOpen = true;
			Player1Input.instance.PauseInput();
			SetCursorLock(false);
			paused = true;
			rb.isKinematic = true;
		}
		else if (InGameMenuController.instance.resume)
		{
			// A resume request from the menu toggles the same state as the start button and is
			// then cleared so it acts only once.
			if (InGameMenuController.instance.pauseMenuOpen)
			{
				InGameMenuController.instance.ChangeMenu(0);
				InGameMenuController.instance.pauseMenuOpen = false;
				Player1Input.instance.UnpauseInput();
				SetCursorLock(true);
				paused = false;
				rb.isKinematic = false;
			}
			else
			{
				InGameMenuController.instance.ChangeMenu(1);
				InGameMenuController.instance.pauseMenuOpen = true;
				Player1Input.instance.PauseInput();
				SetCursorLock(false);
				paused = true;
				rb.isKinematic = true;
			}
			InGameMenuController.instance.resume = false;
		}
	}

	private void OnEnable()
	{
		if (!rb)
		{

			rb = gameObject.AddComponent<Rigidbody>();
			rb.useGravity = false;
		}
		canvas.gameObject.SetActive(true);

		debugText.text = "Press jump to switch";
		playerText.text = "Spectating";
		camerasToSpectate = FindObjectsOfType<SyncCameraRot>();
		rb.isKinematic = false;
		c.enabled = true;

		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
		GetComponent<AudioListener>().enabled = true;
		spectateId = 0;
		SetDebugText();
	}

	public void SetCursorLock(bool value)
	{
		lockCursor = value;
		if (!lockCursor)
		{
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
		}
		else
		{
			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;
		}
	}

	void ChangeSpectate()
	{
		if (!switching)
		{
			// spectateId - 1 is the target being watched. At 0 the index is out of range, and the
			// empty catch skips the EnableHead call.
			try
			{
				if (camerasToSpectate[spectateId - 1].transform.root.GetComponent<Human>())
				{
					camerasToSpectate[spectateId - 1].transform.root.GetComponent<MouseLook>().EnableHead();
				}
			}
			catch { }

			// With 3 targets, jumps fly to ids 0, 1 and 2, and the fourth jump, at spectateId 3,
			// returns to spawn.
			if (spectateId == camerasToSpectate.Length)
			{
				// The coroutine runs up to its first yield before StartCoroutine returns, so the
				// assignments below override its own, leaving free look on during the flight back.
				StartCoroutine(BackToStart());
				Debug.Log("world view");
				watching = false;
				transform.parent = null;
				rb.isKinematic = false;
				c.enabled = true;
				spectateId = 0;
				return;
			}
			StartCoroutine(Switch());
		}







	}




	IEnumerator Switch()
	{
		Vector3 startPos = transform.position;
		Quaternion lookRot = Quaternion.LookRotation(camerasToSpectate[spectateId].whereToChild.position - transform.position);
		watching = true;
		switching = true;
		transform.parent = null;
		rb.isKinematic = true;
		c.enabled = false;


		float timer = 0;
		while (timer < 1)
		{
			// Lerping from the current rotation with a growing timer eases the turn. The timer
			// grows 1.25 per second, so the flight takes about 0.8 seconds and follows the target
			// as it moves.
			transform.rotation = Quaternion.Lerp(transform.rotation, lookRot, timer);
			transform.position = Vector3.Lerp(startPos, camerasToSpectate[spectateId].whereToChild.position, timer);
			timer += Time.deltaTime * 1.25f;
			yield return null;
		}
		transform.parent = camerasToSpectate[spectateId].whereToChild;
		if (camerasToSpectate[spectateId].transform.root.GetComponent<Human>())
		{
			camerasToSpectate[spectateId].transform.root.GetComponent<MouseLook>().DisableHead();
		}

		Human h = camerasToSpectate[spectateId].transform.root.GetComponent<Human>();
		if (h)
		{
			if (!h.dead)
			{
				playerText.text = "Spectating " + camerasToSpectate[spectateId].transform.root.GetComponent<PhotonView>().owner.name;
			}
			else
			{
				playerText.text = "Spectating dead human";
			}
		}
		else
		{
			Animal a = camerasToSpectate[spectateId].transform.root.GetComponent<Animal>();
			// An alive animal with its AI off is labelled by its owner's name. Otherwise its AI
			// phrase is shown.
			if (!a.dead && !a.ai.enabled)
			{
				playerText.text = "Spectating " + camerasToSpectate[spectateId].transform.root.GetComponent<PhotonView>().owner.name;
			}
			else
			{
				playerText.text = "Spectating " + a.ai.aiPhrase;
			}
		}
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		switching = false;


		//spectate
		spectateId++;
		SetDebugText();
	}

	IEnumerator BackToStart()
	{
		Vector3 startPos = transform.position;
		Quaternion startRot = transform.rotation;
		watching = true;
		switching = true;
		transform.parent = null;
		rb.isKinematic = false;
		c.enabled = true;
		spectateId = 0;

		float timer = 0;
		while (timer < 1)
		{
			transform.position = Vector3.Lerp(startPos, spawnSpot.position, timer);
			transform.rotation = Quaternion.Lerp(transform.rotation, spawnSpot.rotation, timer);
			timer += Time.deltaTime * 1.25f;
			yield return null;
		}



		playerText.text = "Spectating";

		transform.rotation = spawnSpot.rotation;
		switching = false;
		SetDebugText();
	}

	/// <summary>
	/// Labels the next target using the same rules as Switch, or shows only the prompt once
	/// spectateId has passed the last target.
	/// </summary>
	void SetDebugText()
	{
		if (spectateId < camerasToSpectate.Length)
		{
			debugText.text = "Press jump to switch " ;
			Human h = camerasToSpectate[spectateId].transform.root.GetComponent<Human>();
		if (h)
		{
			if (!h.dead)
			{
				debugText.text += camerasToSpectate[spectateId].transform.root.GetComponent<PhotonView>().owner.name;
			}
			else
			{
				debugText.text += "dead human";
			}
		}
		else
		{
			Animal a = camerasToSpectate[spectateId].transform.root.GetComponent<Animal>();
			if (!a.dead && !a.ai.enabled)
			{
				debugText.text += camerasToSpectate[spectateId].transform.root.GetComponent<PhotonView>().owner.name;
			}
			else
			{
				debugText.text += a.ai.aiPhrase;
			}
		}
		}
		else
		{
			debugText.text = "Press jump to switch ";
			
		}


	}

	public void Clear()
	{
		canvas.gameObject.SetActive(false);
	}
}
