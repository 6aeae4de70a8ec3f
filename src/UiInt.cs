using UnityEngine;
using UnityEngine.UI;

public class UiInt : MonoBehaviour {

	public int startValue;

	public int upperLimit;
	public int lowerLimit;

	Text txt;

	int curValue;


	// Use this for initialization
	void Start () {
		// Any method may run before Start, so each one fetches Text and resets curValue to
		// startValue on first use.
		if (txt == null) {
			txt = GetComponent<Text> ();
			curValue = startValue;
			SetText ();
		}
	}
	
	public void Add(){
		//workaround for switching teams so even if it isnt initialized, do
		if (txt == null) {
			txt = GetComponent<Text> ();
			curValue = startValue;
		}
		// Steps only within the limits; a startValue outside them is shown as is and not clamped.
		if (curValue < upperLimit) {
			curValue ++;
			SetText ();
		}
	}
	
	public void Subtract(){
		//workaround for switching teams so even if it isnt initialized, do
		if (txt == null) {
			txt = GetComponent<Text> ();
			curValue = startValue;
		}
		if (curValue > lowerLimit) {
			curValue --;
			SetText ();
		}
	}

	public void Reset(){
		//workaround for switching teams so even if it isnt initialized, do
		if (txt == null) {
			txt = GetComponent<Text> ();
			curValue = startValue;
		}
		curValue = startValue;
		SetText ();
	}

	void SetText(){
		//workaround for switching teams so even if it isnt initialized, do
		if (txt == null) {
			txt = GetComponent<Text> ();
			curValue = startValue;
		}
		txt.text = curValue +"";
	}
}
