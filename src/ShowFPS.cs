/*
 * Draws a debug overlay. While GameSettings.currentSettings.showFPS is on, Update records unscaled
 * frame times into a 32-slot ring buffer, and OnGUI shows their average as a colour-coded fps
 * value. When the game world is active, OnGUI also shows play time as m:ss and the number of
 * brains that are active and enabled.
 */
using System.Collections.Generic;
using UnityEngine;
public class ShowFPS : MonoBehaviour {
    private List<float> frameDeltaTimes;
    private int _frameDeltaIndex = 0;

    void Start () {
        // The requested capacity of 32 is used as the ring size. Count grows to 32 and then the
        // buffer wraps.
        frameDeltaTimes = new List<float> (32);
    }

    private void Update()
    {
        if (GameSettings.currentSettings.showFPS)
        {
            if (frameDeltaTimes.Count < frameDeltaTimes.Capacity)
            {
                frameDeltaTimes.Add(Time.unscaledDeltaTime);
            }
            else
            {
                // Overwrite the oldest sample
                frameDeltaTimes[_frameDeltaIndex] = Time.unscaledDeltaTime;
                // After the buffer fills, slots 0 to 31 are overwritten in turn and the index goes
                // back to 0, so the 32 newest samples remain.
                _frameDeltaIndex = (_frameDeltaIndex + 1) % frameDeltaTimes.Capacity;
            }
        }
    }

    private void OnGUI () {
        if (GameSettings.currentSettings.showFPS) {
            float smoothedDeltaTime = 0;

            foreach (var deltaTime in frameDeltaTimes) {
                smoothedDeltaTime += deltaTime;
            }
            // If showFPS is turned on before any Update has added a sample, Count is 0. The float
            // division then gives NaN, which is drawn in green as "NaN".
            smoothedDeltaTime /= frameDeltaTimes.Count;

            // Invert to get a fps value from the delta time intervals
            var fps = 1f / smoothedDeltaTime;

            // Below 30 fps is red, from 30 up to below 60 is yellow, and 60 or more is green.
            if (fps < 30)
                GUI.contentColor = Color.red;
            else if (fps < 60)
                GUI.contentColor = Color.yellow;
            else
                GUI.contentColor = Color.green;
            //Print value as string in label GUI element
            GUILayout.Label(fps.ToString("F2"));
        }

        // Print time under framerate

        GUI.skin.label.alignment = TextAnchor.LowerRight;

        if (BaseManager.gameWorldActive) {
            float timePlayed = GameManager.instance.totalPlayTime;
            int minutes = Mathf.FloorToInt (timePlayed / 60f);
            // Example: 125.7 s gives minutes = 2 and seconds = floor(5.7) = 5, shown as "2:05".
            int seconds = Mathf.FloorToInt (timePlayed - minutes * 60);
            GUILayout.Label (string.Format ("{0:0}:{1:00}", minutes, seconds));
            
            // Show active AI count
            var activeCount = 0;
            foreach (var brain in GameCollections.Instance.allBrains) {
                if (brain.isActiveAndEnabled) {
                    activeCount++;
                }
            }
            GUILayout.Label(activeCount.ToString ());
        }
    }
}
