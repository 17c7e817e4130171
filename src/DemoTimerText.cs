/*
 * Writes a countdown message into a teaching effect, rebuilding the text only when the
 * whole-second count changes.
 */
using UnityEngine;

public class DemoTimerText : MonoBehaviour {
    public TeachingSwitchEffect teaching;
    [Header("Use the tag <seconds>")]
    public string textWithTag;
    public bool dontLocalize;
    public TimerSwitchTrigger timer;

    int lastSeconds;

    // Update is called once per frame
    private void Update() {
        // Rounds up, so 2.1 seconds left shows as 3.
        int seconds = (int)Mathf.Ceil(timer.timeLeft);
        if (lastSeconds != seconds) {
            string key = textWithTag;
            if (!dontLocalize) {
                // The tag is replaced after localizing, so the localized text must contain
                // <seconds> as well.
                key = LocalizationManager.GetLocalizedValue(textWithTag);
            }
            teaching.textKey = key.Replace("<seconds>", seconds.ToString());
            lastSeconds = seconds;
        }
    }
}
