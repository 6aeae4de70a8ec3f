using UnityEngine;
using UnityEngine.UI;

public class SliderPercentage : MonoBehaviour {

	private Text myText;


	void Awake()
	{
		myText = GetComponent<Text>();
	}

	//set the percentage of the audio for the slider value
	public void SetPercentage(float input)
	{
		//make sure that we find the text component
		if(!myText)
		{
			myText = GetComponent<Text>();
		}

		// The cast truncates, so 99.9 shows as "99%".
		myText.text = ((int)input).ToString() + "%";
	}
}
