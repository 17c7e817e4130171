/*
 * Each frame writes GameManager's total play time into the text field as four two-digit fields
 * separated by colons.
 */
using TMPro;
using UnityEngine;

public class GameTimerText : MonoBehaviour
{
    public TMP_Text textField;

	// Update is called once per frame
	void Update()
	{
        float time = GameManager.instance.totalPlayTime;

        // For a time of 3725.5 the four fields are 1, 2, 5 and (223530 % 60) = 30, which gives
        // "01:02:05:30".
        int hundredths = (int)((time * 60) % 60);
        int seconds = (int)(time % 60);
        int minutes = (int)(time / 60) % 60;
        int hours = (int)(time / 3600);
        string timeString = string.Format("{0:00}:{1:00}:{2:00}:{3:00}", hours, minutes, seconds, hundredths);

        textField.text = timeString;
    }
}
