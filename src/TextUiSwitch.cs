using UnityEngine;
using UnityEngine.UI;

// A label that steps through a fixed list of names (the game mode switch of the custom lobby)
public class TextUiSwitch : MonoBehaviour {

	public Text text;
	// Must hold every name callers wait for ("Classic", "Brawl")
	public string[] names = { "Classic", "Brawl" };

	int index;

	// Shows the next name, going back to the first after the last
	public void NextName () {
		index = (index + 1) % names.Length;
		text.text = names [index];
	}
}
