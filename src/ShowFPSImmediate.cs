/*
 * Shows two framerates from OnGUI: the current one from the last unscaled delta, and an average
 * over 60 samples that is refreshed every 61st OnGUI call. Values below 30 are red and all others
 * are green.
 */
using UnityEngine;
public class ShowFPSImmediate : MonoBehaviour {
    private float framerate;

    private float[] frametimes;
    private float avgFramerate;
    private int count = 0;

    void Start () {
        frametimes = new float[60];
    }

    private void Update () { }

    private void OnGUI () {
        // OnGUI can run more than once a frame, so samples count calls, not frames. On the call
        // that resets count, no sample is stored.
        if (count < 60) {
            frametimes[count] = Time.unscaledDeltaTime;
            count++;
        } else {
            count = 0;
            var total = 0f;
            for (int i = 0; i < frametimes.Length; i++) {
                total += frametimes[i];
            }
            // Example: 60 samples totalling 1.2 s give 50. Until the first window is complete,
            // avgFramerate is 0 and is drawn in red.
            avgFramerate = 60 / total;
        }

        framerate = 1f / Time.unscaledDeltaTime;
        if (framerate < 30) {
            GUI.contentColor = Color.red;
        } else {
            GUI.contentColor = Color.green;
        }
        //Print value as string in label GUI element
        var framerateText = framerate.ToString ("F2");
        GUI.Label (new Rect (5, 5, 50, 20), framerateText);

        if (avgFramerate < 30) {
            GUI.contentColor = Color.red;
        } else {
            GUI.contentColor = Color.green;
        }
        var avgFramerateText = avgFramerate.ToString ("F2");
        GUI.Label (new Rect (5, 25, 50, 20), avgFramerateText);
    }
}
