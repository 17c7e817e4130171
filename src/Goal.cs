/*
 * Holds the runtime state of one goal: whether it is awarded, hidden, waiting for a pop-up or open
 * to a reaward. The constructor subscribes it to its own "award-" + goalName switch event and to
 * GoalManager.onAward, so every award of any goal reaches every Goal. AwardGoalDuringGame is the
 * in-game path and saves the award, while LoadStateFromSaveData replays a saved award through
 * SetToAwarded and then marks the goal reawardable. Unhiding and the strikethrough objects feed
 * the checklist that RefreshChecklist rebuilds.
 */
using UnityEngine;

public class Goal
{
    public bool awarded;
    public Strikethrough strikethrough;
    public Strikethrough[] subGoalStrikethroughs;
    GoalManager goalManager;
    /// <summary>
    /// canBeReawarded lets one further award through AwardGoalDuringGame and is consumed by it;
    /// popUpShouldBeReaward marks the resulting pop-up as a reaward.
    /// </summary>
    public bool canBeReawarded, popUpShouldBeReaward;
    public bool isWaitingForPopUp;
    public string popUpString;
    public GoalInfo goalInfo;
    public GoalChecklist checklist;
    public bool hidden;
    public delegate string StringGetter();
    public StringGetter getGoalTimingText;

    public Goal(GoalManager goalManager, GoalInfo goalInfo, GoalChecklist checklist)
    {
        this.goalManager = goalManager;
        SwitchEventManager.AddListener("award-"+goalInfo.goalName, AwardGoalDuringGame);
        this.goalInfo = goalInfo;
        this.checklist = checklist;
        hidden = goalInfo.startsHidden;
        goalManager.onAward += OnAwardAnyGoal;
    }

    public void OnAwardAnyGoal(Goal goal)
    {
        // Hidden goals reveal themselves when any goal in their own area is awarded. awarded is
        // set before onAward fires, so the new goal counts: goalHammering (unlocksAfter 5) unhides
        // on the fifth Garden award.
        if(hidden && goal.goalInfo.goalList == goalInfo.goalList)
        {
            int numberAwardedInArea = goalManager.NumberAwardedInArea(goalInfo.goalList);
            if(GameSettings.currentSettings.unhideGoalsAfterOne || numberAwardedInArea >= goalInfo.unlocksAfter)
            {
                Unhide();
            }
        }
    }    

    public void RefreshChecklist(bool isSneakPeek)
    {
        popUpString         = LocalizationManager.GetLocalizedValue(goalInfo.stringTableKey);
        // Hidden goals add no checklist line. In a sneak peek, unawarded goals appear only as a
        // mystery entry, with no strikethroughs.
        if(!hidden )
        {
            if(isSneakPeek && !awarded)
            {
                checklist.AddItemAsMystery(goalInfo, ref strikethrough, ref subGoalStrikethroughs);
            }
            else
            {
                checklist.AddItem(this, ref strikethrough, ref subGoalStrikethroughs);
            }
        }
    }

    public void Unhide()
    {
        if(hidden)
        {
            hidden = false;
            GoalManager.RefreshGoalText();

            // A goal already awarded, either in this session or in the save, does not request the
            // new-goal notice.
            bool goalIsAwardedManually = awarded || SaveGameData.GetBoolValue(goalInfo.goalName);
            if(!goalIsAwardedManually)
            {
                goalManager.newGoalNotificationRequested = true;
            }

            // Before GoalManager's first Update the unhide event is held back; TriggerOnUnhides
            // then fires it for every revealed, unawarded goal in one pass.
            if(goalManager.unhidesFired )
            {
                TriggerUnhideEvent();
            }
        }
    }

    public void TriggerUnhideEvent()
    {
        SwitchEventManager.TriggerEvent("unhide-"+goalInfo.goalName);
    }

    public void SetToAwarded()
    {
        // Set before OnAward so that area counts made by the listeners include this goal.
        awarded = true;
        goalManager.OnAward(this);
        // strikethrough stays null until GoalChecklist.AddItem creates it; until then only the
        // flag changes here.
        if(strikethrough)
        {
            strikethrough.gameObject.SetActive(true);

            if(goalInfo.subGoalNames != null)
            {
                foreach(var subGoalName in goalInfo.subGoalNames)
                {
                    SwitchEventManager.TriggerEvent("retireSubGoal-"+subGoalName);
                }
            }
        }

        Unhide();
        
        GoalMenu.instance.SetToPageForArea(goalInfo.goalList);
    }

    public void SetToReawardable()
    {
        canBeReawarded = true;
    }

    public void AwardGoalDuringGame()
    {
        if(awarded)
        {
            // An already awarded goal reacts only once per SetToReawardable, because the flag is
            // cleared below and repeated events then do nothing.
            if(canBeReawarded)
            {
                // While the finale is active dontAnnounceReawards is set, and a reaward raises no
                // pop-up.
                if(!goalManager.dontAnnounceReawards )
                {
                    popUpShouldBeReaward = true;
                    isWaitingForPopUp = true;        
                }
                canBeReawarded = false;

                goalManager.OnReaward(this);
            }
        }
        else
        {
            SetToAwarded();
            isWaitingForPopUp = true;
            // Only first awards are written to the save; reawards leave it unchanged.
            SaveGameData.SetBoolValue(goalInfo.goalName, true, autoSave:true);
        }
    }

    public void LoadStateFromSaveData()
    {
       if(SaveGameData.GetBoolValue(goalInfo.goalName))
       {
            Debug.Log("awarding goal from save: " + goalInfo.goalName);
           SetToAwarded();
           // Set after SetToAwarded so that completing the goal again in play counts as a reaward
           // rather than a new award.
           canBeReawarded = true;
       }
    }

    public bool ShouldBeStamped()
    {
        // A goal loaded from the save stays reawardable, and so unstamped, until it is done again
        // in play. Stamps also wait for readyForStamps and apply only to the four main areas.
        if(!awarded || canBeReawarded)
        {
            return false;
        }
        if(!GoalManager.readyForStamps)
        {
            return false;
        }

        if(goalInfo.goalList != GoalListArea.Garden && 
            goalInfo.goalList != GoalListArea.Shops && 
            goalInfo.goalList != GoalListArea.Backyards && 
            goalInfo.goalList != GoalListArea.Pub)
        {
            return false;
        }

        return true;
    }
}
