/*
 * Tracks which game area the player is in, driven by named switch events, and restores it from
 * save data when constructed. The constructor registers five event listeners and loads the saved
 * area, or the spawn area if nothing is saved. It then steps that area back to an earlier one
 * until the goals it needs are beaten. Each later change goes through ChangeTo, which notifies
 * subscribers, music and rich presence and saves the new value. The area lives in a static field
 * that all instances share.
 */
using UnityEngine;

public class AreaTracker
{
    public delegate void AreaChange(GoalListArea newArea);

    public AreaTracker.AreaChange onAreaChange;
    public static GoalListArea mostRecentArea = GoalListArea.Intro;
    const string saveKey = "lastArea";

    public bool logVerbose;

    public AreaTracker()
    {
        SwitchEventManager.AddListener("enterAreaGarden", EnterGarden);
        SwitchEventManager.AddListener("enterAreaHighstreet", EnterHighstreet);
        SwitchEventManager.AddListener("enterAreaBackyards", EnterBackyards);
        SwitchEventManager.AddListener("enterAreaPub", EnterPub);
        SwitchEventManager.AddListener("enterAreaFinale", EnterFinale);

        // A saved area takes priority; the spawn area from settings is only used on a first run.
        if (SaveGameData.HasEntry(saveKey))
            mostRecentArea = (GoalListArea)SaveGameData.GetIntValue(saveKey);
        else
            mostRecentArea = GameSettings.currentSettings.spawnArea;

        bool HammeringBeat = SaveGameData.GetBoolValue("goalHammering");
        bool GarageBeat = SaveGameData.GetBoolValue("goalGarage");
        bool PruneBeat = SaveGameData.GetBoolValue("goalPrune");
        bool BucketBeat = SaveGameData.GetBoolValue("goalBucket");

        // The checks run top to bottom, so one load can drop several steps. For example, a saved
        // Finale with only goalHammering beaten becomes Pub, then Backyards, then Shops, and stops
        // there because Hammering is beaten.
        if (mostRecentArea == GoalListArea.Finale)
        {
            if (!HammeringBeat || !GarageBeat || !PruneBeat || !BucketBeat)
            {
                mostRecentArea = GoalListArea.Pub;
            }
        }
        if (mostRecentArea == GoalListArea.Pub)
        {
            if (!HammeringBeat || !GarageBeat || !PruneBeat)
            {
                mostRecentArea = GoalListArea.Backyards;
            }
        }
        if (mostRecentArea == GoalListArea.Backyards)
        {
            if (!HammeringBeat || !GarageBeat)
            {
                mostRecentArea = GoalListArea.Shops;
            }
        }
        if (mostRecentArea == GoalListArea.Shops)
        {
            if (!HammeringBeat)
            {
                mostRecentArea = GoalListArea.Garden;
            }
        }
        // Passes true here and false on later changes, so the music decider can tell the initial
        // load apart from an in-game move.
        MusicMachine.instance.musicDecider.OnAreaChange(mostRecentArea, true);
        RichPresenceManager.SetPresenceForArea(mostRecentArea);

    }

    private void EnterGarden()
    {
        ChangeTo(GoalListArea.Garden);
    }

    private void EnterHighstreet()
    {
        ChangeTo(GoalListArea.Shops);
    }

    private void EnterBackyards()
    {
        ChangeTo(GoalListArea.Backyards);
    }

    private void EnterPub()
    {
        ChangeTo(GoalListArea.Pub);
    }

    private void EnterFinale()
    {
        ChangeTo(GoalListArea.Finale);
    }

    private void ChangeTo(GoalListArea newArea)
    {
        // Re-entering the current area does nothing, so no event, music change or save happens.
        if (newArea != mostRecentArea)
        {
            mostRecentArea = newArea;
            OnAreaChange();
        }
    }   

    private void OnAreaChange()
    {
        if(onAreaChange != null)
        {
            onAreaChange(mostRecentArea);
        }
        MusicMachine.instance.musicDecider.OnAreaChange(mostRecentArea, false);
        RichPresenceManager.SetPresenceForArea(mostRecentArea);
        // Saves the enum as an int, which the constructor casts back on the next load.
        SaveGameData.SetIntValue(saveKey, (int)mostRecentArea, autoSave: true);
        if (logVerbose)
            Debug.Log("changing most recent area to: " + mostRecentArea);
    }
}
