/*
 * Runs the pause menu. It keeps one static instance, shows one panel from menus at a time and
 * restarts the match through Photon. Start shows startMenu, registers the instance or destroys a
 * duplicate, and then hides its own object, so the menu starts hidden. Restart sets restart,
 * unpauses input, starts the menu fader and, after two seconds, resets the sky and cursor and
 * leaves the room. OnLeftRoom, the Photon callback for leaving a room, does its work only while
 * restart is set: it resets the managers, clears the player's team property and loads MapModeling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class InGameMenuController : MonoBehaviour
{
    public static InGameMenuController instance;
    public int startMenu;
    /// <summary>
    /// Parallel to firstSelected: both are indexed by the same menu number.
    /// </summary>
    public GameObject[] menus;
    public GameObject[] firstSelected;
    public EventSystem e;
    public GameObject pauseMenu;
    public bool pauseMenuOpen;
    public bool restart;
    public bool resume;

    void Start()
    {
        ChangeMenu(startMenu);

        // ChangeMenu has already run on a duplicate before it is destroyed.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != null)
        {
            Destroy(gameObject);
        }

        // The kept instance also hides itself, so the pause menu is not shown at scene start.
        gameObject.SetActive(false);
    }

    void DeactivateAll()
    {
        for (int i = 0; i < menus.Length; i++)
        {
            menus[i].SetActive(false);
        }
    }

    public void ChangeMenu(int menu)
    {
        DeactivateAll();
        menus[menu].SetActive(true);
        // Gives the EventSystem a selected element so keyboard or gamepad navigation starts inside
        // the shown panel.
        e.SetSelectedGameObject(firstSelected[menu]);
    }

    public void Restart()
    {
        restart = true;

        Player1Input.instance.UnpauseInput();
        // The fade starts with no delay, and the two-second wait in RestartYield runs alongside
        // it.
        ZooicideNetworkManager.instance.menuFader.FadeNow(0);
        StartCoroutine(RestartYield());
    }

    IEnumerator RestartYield()
    {
        yield return new WaitForSeconds(2);
        ZooicideNetworkManager.instance.skyBox.StormOff();
        ZooicideNetworkManager.instance.skyBox.CycleProgress = 50;
        ZooicideNetworkManager.instance.skyBox.stopAtNight = false;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        PhotonNetwork.LeaveRoom();
    }



    public void OnLeftRoom()
    {
        if (restart)
        {
            restart = false;

            ZooicideNetworkManager.instance.ResetMe();

            PhotonPlayer myPlayer = PhotonNetwork.player;
            ExitGames.Client.Photon.Hashtable temp = new ExitGames.Client.Photon.Hashtable();
            // Setting the team to null clears it in the player's Photon custom properties before
            // the scene reloads.
            temp.Add("team", null);
            myPlayer.SetCustomProperties(temp, null, false);

            if (GameManager.instance)
            {
                GameManager.instance.ResetMe();
            }

            ResetMe();
            MenuController.instance.ResetMe();
            SceneManager.LoadScene("MapModeling");


            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
    }

    public void SetResume(bool b)
    {
        // resume becomes true whatever value is passed.
        resume = true;
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void ResetMe()
    {
        pauseMenuOpen = false;
        // Returns to panel 0 and hides the object, the same state Start leaves.
        ChangeMenu(0);
        gameObject.SetActive(false);
    }
}
