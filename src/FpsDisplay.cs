/*
 * Draws a smoothed frame time and FPS label in the top-left corner; Update keeps deltaTime current
 * and OnGUI reads it.
 */
using UnityEngine;

public class FpsDisplay : MonoBehaviour
{
    float deltaTime;

    void Update()
    {
        // Exponential average: each frame moves deltaTime 10% of the way toward the newest frame
        // duration.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, w, h * 2 / 100);

        style.alignment = TextAnchor.UpperLeft;

        style.fontSize = h * 2 / 100;

        style.normal.textColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
