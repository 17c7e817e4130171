/*
 * A debug readout that refreshes every frame while the music machine is active. It shows each
 * contributor's non-nil interest, the decider's interest and mood, and the name of the currently
 * playing bite, or " no stem" when that bite is silent.
 */
using TMPro;
using UnityEngine;

public class MusicSnooperText : MonoBehaviour
{
    public TMP_Text textField;

    [HideInInspector] MusicMachine musicMachine;

    private void Start()
    {
        // Cached once in Start, so MusicMachine.instance must already exist by then.
        musicMachine = MusicMachine.instance;
    }

    void Update()
    {        
        if (!musicMachine.isActiveAndEnabled) return;

        string interests = "";
        foreach (var mc in MusicMachine.contributors)
        {
            if (mc.interest != MusicInterest.nil)
            {
                interests += " : " + mc.interest + "\n";
            }
        }

        string interest = "";
        interest = musicMachine.musicDecider.interest.ToString();

        string mood = "";
        mood = musicMachine.musicDecider.currentMood.ToString();

        string piano = "";
        if (musicMachine.currentlyPlayingBite.isSilent)
        {
            piano = " no stem";
        } else
        {
            piano = musicMachine.currentlyPlayingBite.eventName;
            // Keeps only the text after the last '/', so "a/b/c" becomes "c". A name with no slash
            // is kept whole, because -1 + 1 is 0.
            piano = piano.Substring(piano.LastIndexOf("/") + 1);
        }

        textField.text = interests + "interest: " + interest + "\nmood: " + mood + "\n" + piano;
    }
}
