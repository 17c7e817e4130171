/*
 * Shows the frame time and frame rate as an on-screen GUI label. Update keeps a smoothed frame
 * time, and OnGUI turns it into the text and a red-to-green colour.
 */
using UnityEngine;

public class FPSGuiDisplay : MonoBehaviour
{
	float deltaTime = 0.0f;

    private GUIStyle style = new GUIStyle();
    private Rect rect = new Rect(0, 0, 0, 0);

    void Start()
    {
        int h = Screen.height;
        style.alignment = TextAnchor.UpperLeft;
        // Integer arithmetic gives a font size of 5% of the screen height, so a height of 1080
        // gives 54.
        style.fontSize = h * 5 / 100;
        style.normal.textColor = new Color(0.0f, 0.8f, 0.0f, 1.0f);
    }

	void Update()
	{
        // Moving average: each frame moves the estimate 10% of the way toward the latest unscaled
        // frame time. Changes to Time.timeScale therefore do not affect the reading.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;

        // Color.Lerp clamps t, so 29 fps or less is pure red and 59 fps or more is pure green.
        style.normal.textColor = Color.Lerp(Color.red, Color.green, (fps - 29) / (59 - 29));

        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
