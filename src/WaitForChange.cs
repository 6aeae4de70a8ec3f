using UnityEngine.UI;
using UnityEngine;

public class WaitForChange : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}

	//change your text to "-"
	public void ChangeText(){
		// The first child must carry a Text component, or this throws.
		transform.GetChild(0).GetComponent<Text> ().text = "-";
	}
}
