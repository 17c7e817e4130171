/*
 * Tells the music decider the area changed when the first goose enters the assigned GooseZone, and
 * clears isInArea when the last goose leaves.
 */
using UnityEngine;

public class MusicZone : MonoBehaviour
{
    public GooseZone gooseZone;
    public GoalListArea area;
    /// <summary>
    /// gooseZone is not fetched with GetComponent, so it must be assigned before Awake.
    /// </summary>
    public void Awake() {
        gooseZone.AddFirstEnterListener(OnAdd);
        gooseZone.AddLastExitListener(OnRemove);
    }

    void OnAdd(Goose goose) {
        MusicMachine.instance.musicDecider.isInArea = true;
        MusicMachine.instance.musicDecider.OnAreaChange(area);
    }

    void OnRemove(Goose goose) {
        // The area check stops an exit from this zone from turning off a different area that has
        // since become current.
        if (MusicMachine.instance.musicDecider.isInArea && MusicMachine.instance.musicDecider.currentArea.area == area) {
            MusicMachine.instance.musicDecider.isInArea = false;
        }
    }
}
