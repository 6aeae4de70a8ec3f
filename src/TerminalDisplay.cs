/*
 * A coroutine, run by a caller with StartCoroutine after Start has found the Text, types each
 * entry of `textLines` one character at a time, with a random 0.01–0.05 s delay between
 * characters. Before a line it runs that line's command. After the line it blinks a dot
 * `waitTimes[i]` times. The three lists are read in parallel by index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class TerminalDisplay : MonoBehaviour {

	public enum LineCommands
	{
		None,
		PowerOnPark
	};


	public bool powerOnPark;

	Text txt;
	public List<string> textLines = new List<string> ();
	public List<int> waitTimes = new List<int>();
	public List<LineCommands> textAction = new List<LineCommands>();

	// Use this for initialization
	void Start () {
		txt = GetComponent<Text> ();
	}


	

	//method to actually perform the coroutine
	public IEnumerator StartText(){
		for (int i = 0; i < textLines.Count; i++) {
			if (textAction[i] == LineCommands.PowerOnPark) {
				MapManager.instance.TurnOnPower ();
			}
			//do the line
			for (int j = 0; j < textLines [i].Length; j++) {
				txt.text += textLines [i] [j];
				yield return new WaitForSeconds(Random.Range(0.01f, 0.05f));
			}
			//do the wait
			for (int k = 0; k < waitTimes [i]; k++) {
				txt.text += ".";
				yield return new WaitForSeconds (0.5f);
				txt.text = txt.text.Substring (0, txt.text.Length -1);
				yield return new WaitForSeconds (0.5f);
			}
			if (waitTimes [i] > 0) {
				txt.text += ".";
				txt.text += "\n";
			}
			//add an extra skipped line
			txt.text += "\n";
				
		
		}
	}


}
