/*
 * Shows one entry of helpPhrases on this object's Text by index, turning each literal NEWLINE
 * marker into a line break, and can blank it.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpText : MonoBehaviour
{
    public string[] helpPhrases;
    Text phraseText;

    // Use this for initialization
    void Start()
    {
        phraseText = GetComponent<Text>();
    }

    public void SetPhrase(int input)
    {
        phraseText.text = helpPhrases[input];
        phraseText.text = phraseText.text.Replace("NEWLINE", "\n");
    }

    public void Clear()
    {
        phraseText.text = string.Empty;
    }
}
