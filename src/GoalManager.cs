/*
 * Owns the list of Goal objects and drives the goal system. Awake registers this component on
 * GameManager so that the static instance property resolves to it. Start builds one Goal per
 * GoalNames.data entry, refreshes the menu text, hooks Goal100Awarder, replays saved awards and
 * then hooks AchievementAwarder, so only awards made after loading reach achievements. Goals raise
 * awards through OnAward and listeners read counts back, such as NumberUnawardedInArea. The first
 * Update fires the deferred unhide events, and the finale switch events and the end of the credits
 * change how reawards behave.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoalManager : MonoBehaviour
{
    /// <summary>
    /// Every Goal subscribes in its constructor, and Goal100Awarder and AchievementAwarder
    /// subscribe in their Initialize calls, so handlers run in that order of subscription.
    /// </summary>
    public Action<Goal> onAward;
    public Action<Goal> onReaward;
    [HideInInspector]public SaveManager saveManager;
    public AchievementAwarder achievementAwarder;

    public List<Goal> goals;
    /// <summary>
    /// Set by the Announce methods below and by Goal.Unhide; nothing here clears it.
    /// </summary>
    public bool newGoalNotificationRequested;
    public bool newNotificationIsFullList;
    public bool newNotificationIsExtraGoalPages;
    /// <summary>
    /// False until the first Update; while it is false, Goal.Unhide holds back its unhide event.
    /// </summary>
    public bool unhidesFired;
    [HideInInspector]public int numberOfUnlockedGoalPages;

    public Goal100Awarder goal100Awarder;

    const string numberOfSaveMenusSaveKey = "numberOfSaveMenus";
    const string extraChallengesHasBeenAnnouncedSaveKey = "extraChallengesHasBeenAnnounced";

    public List<SpeedyGoal> speedyGoals;
    public TimerSwitchTrigger speedyGoalTimer;

    public bool dontAnnounceReawards;

    /// <summary>
    /// Static so that Goal.ShouldBeStamped can read it without an instance; Start sets it when the
    /// save holds goalFinale.
    /// </summary>
    public static bool readyForStamps;
    

    /// <summary>
    /// Resolves through GameManager on each read, so it is valid only after this component's Awake
    /// has registered itself.
    /// </summary>
    public static GoalManager instance
    {
        get
        {
            return GameManager.instance.goalManager;
        }
    }


    public void AddGoal(GoalInfo goalInfo)
    {
        // The checklist is chosen by the goal's area, so each Goal writes into its own area's
        // list.
        GoalChecklist checklist = InGameUI.instance.goalMenu.GetCheckList(goalInfo.goalList);
        Goal newGoal = new Goal(this, goalInfo, checklist);
        goals.Add(newGoal);

    }

    void Awake()
    {
        GameManager.instance.goalManager = this;
    }

    /// <summary>
    /// The page count only grows: entering an area whose page is at or below
    /// numberOfUnlockedGoalPages changes nothing. A higher page becomes the new count and is saved
    /// immediately.
    /// </summary>
    public static void UnlockGoalMenu(GoalListArea area)
    {
        int newMenuPage = GoalMenu.GetPage(area);

        //does the goal menu need to change?
        if( newMenuPage > instance.numberOfUnlockedGoalPages )
        {
            //save it
            instance.numberOfUnlockedGoalPages = newMenuPage;
            SaveGameData.SetIntValue(numberOfSaveMenusSaveKey, newMenuPage, autoSave:true);
            GoalMenu.instance.SetNewlyUnlocked(area);
        }
    }

    /// <summary>
    /// For a save that has finished the finale, the extra pages are unlocked again, and announced
    /// the first time only.
    /// </summary>
    public static void OnGooseStart()
    {
        //if the finale is finished, we want to make sure that the extra goals are unlocked.
        if(SaveGameData.GetBoolValue("goalFinale"))
        {
            UnlockExtraGoals();
            if(SaveGameData.GetIntValue(extraChallengesHasBeenAnnouncedSaveKey) == 0)
            {
                instance.AnnounceExtraPagesUnlocked();
                SaveGameData.SetIntValue(extraChallengesHasBeenAnnouncedSaveKey, 1, autoSave:true);
            }
        }
    }

    public static void UnlockExtraGoals()
    {
        // Uses the Extra3 page as the new high-water mark, then switches the menu to the Extra0
        // page.
        UnlockGoalMenu(GoalListArea.Extra3);
        GoalMenu.instance.SetToPageForArea(GoalListArea.Extra0);
    }

    void Start()
    {
        // Every area change passes the new area to UnlockGoalMenu, so entering an area unlocks its
        // page.
        GameManager.instance.areaTracker.onAreaChange += UnlockGoalMenu;
        
        numberOfUnlockedGoalPages = SaveGameData.GetIntValue(numberOfSaveMenusSaveKey);
        saveManager = BaseManager.instance.GetComponent<SaveManager>();

        goals = new List<Goal>();


        
        foreach(GoalInfo goalInfo in GoalNames.data)
        {
            AddGoal(goalInfo);
        }

        RefreshGoalText();
        // Hooked before saved awards are replayed, so loading a save can itself bring the award
        // count to Goal100Awarder's threshold.
        goal100Awarder.Initialize();

        // Replaying an award raises onAward, which every Goal handles in order to unhide itself,
        // so the whole list must exist first.
        foreach(Goal goal in goals)
        {
            //we want to do this after all the goals are loaded
            goal.LoadStateFromSaveData();
        }

        
        // Each entry names an Extra2 goal and pairs every goal of one main area with a sub-goal
        // name.
        speedyGoals = new List<SpeedyGoal>()
        {
            new SpeedyGoal("goalSpeedyGarden", new KeyValuePair<string, string>[]{
                new KeyValuePair<string, string>("goalGarden", "subGoalQuickGarden"),
                new KeyValuePair<string, string>("goalWet", "subGoalQuickWet"),
                new KeyValuePair<string, string>("goalKeys", "subGoalQuickKeys"),
                new KeyValuePair<string, string>("goalHat", "subGoalQuickHat"),
                new KeyValuePair<string, string>("goalRake", "subGoalQuickRake"),
                new KeyValuePair<string, string>("goalPicnic", "subGoalQuickPicnic"),
                new KeyValuePair<string, string>("goalHammering", "subGoalQuickHammering")
                }),
            new SpeedyGoal("goalSpeedyShops", new KeyValuePair<string, string>[]{
                new KeyValuePair<string, string>("goalBroom", "subGoalQuickBroom"),
                new KeyValuePair<string, string>("goalPhonebooth", "subGoalQuickPhonebooth"),
                new KeyValuePair<string, string>("goalGetInShop", "subGoalQuickGetInShop"),
                new KeyValuePair<string, string>("goalWrongGlasses", "subGoalQuickWrongGlasses"),
                new KeyValuePair<string, string>("goalBuyBack", "subGoalQuickBuyBack"),
                new KeyValuePair<string, string>("goalShopping", "subGoalQuickShopping"),
                new KeyValuePair<string, string>("goalGarage", "subGoalQuickGarage")
                }),
            new SpeedyGoal("goalSpeedyBackyards", new KeyValuePair<string, string>[]{
                new KeyValuePair<string, string>("goalBreakVase", "subGoalQuickBreakVase"),
                new KeyValuePair<string, string>("goalDressStatue", "subGoalQuickDressStatue"),
                new KeyValuePair<string, string>("goalBell", "subGoalQuickBell"),
                new KeyValuePair<string, string>("goalRibbon", "subGoalQuickRibbon"),
                new KeyValuePair<string, string>("goalBarefoot", "subGoalQuickBarefoot"),
                new KeyValuePair<string, string>("goalWashing", "subGoalQuickWashing"),
                new KeyValuePair<string, string>("goalPrune", "subGoalQuickPrune")
                }),
            new SpeedyGoal("goalSpeedyPub", new KeyValuePair<string, string>[]{
                new KeyValuePair<string, string>("goalIntoPub", "subGoalQuickIntoPub"),
                new KeyValuePair<string, string>("goalOldMan1", "subGoalQuickOldMan1"),
                new KeyValuePair<string, string>("goalOldMan2", "subGoalQuickOldMan2"),
                new KeyValuePair<string, string>("goalBoat", "subGoalQuickBoat"),
                new KeyValuePair<string, string>("goalFlower", "subGoalQuickFlower"),
                new KeyValuePair<string, string>("goalPintGlass", "subGoalQuickPintGlass"),
                new KeyValuePair<string, string>("goalSetTable", "subGoalQuickSetTable"),
                new KeyValuePair<string, string>("goalBucket", "subGoalQuickBucket")
                })
        };

        // Stamps appear only for a save that has completed the finale.
        if(SaveGameData.GetBoolValue("goalFinale"))
        {
            readyForStamps = true;
        }

        // Hooked after the replay above, so saved awards do not unlock achievements again at load.
        achievementAwarder.Initialize();
        // When the finale credits end, every awarded goal becomes reawardable again.
        InGameUI.instance.finaleCreditsSequence.finaleCredits.onCreditsOver += SetAllToReawardable;

        SwitchEventManager.AddListener("activateFinale", OnActivateFinale);
        SwitchEventManager.AddListener("deactivateFinale", OnDeactivateFinale);
    }

    void Update()
    {
        // Runs once, on this component's first Update, after Start has built the goals.
        if(!unhidesFired)
        {
            TriggerOnUnhides();
            unhidesFired = true;
        }
    }

    void OnEnable()
    {
        // A language change rebuilds the goal text; OnDisable removes the same handler.
        LocalizationManager.onChangeLanguage += RefreshGoalText;
    }

    void OnDisable()
    {
        LocalizationManager.onChangeLanguage -= RefreshGoalText;
    }

    public void OnAward(Goal goal)
    {
        if(onAward != null)
        {
            onAward(goal);
        }
    }

    public void OnReaward(Goal goal)
    {
        if(onAward != null)
        {
            onAward(goal);
        }
    }

    public static void RefreshGoalText()
    {
        // Goal.Unhide and a language change can call this before Start has created goals; the
        // guard skips the rebuild then.
        if(!instance || !GameManager.instance || instance.goals == null)
        {
            return;
        }
        InGameUI.instance.goalMenu.RefreshText();
    }

    public static void TriggerOnUnhides()
    {
        foreach(Goal goal in instance.goals)
        {
            //if the goal is unlocked 
            if(goal.goalInfo.unlocksAfter > 0 && !goal.hidden && !goal.awarded )
            {
                goal.TriggerUnhideEvent();
            }
        }
    }

    /// <summary>
    /// Linear scan over all goals; it returns 0 for an area where nothing is awarded.
    /// </summary>
    public int NumberAwardedInArea(GoalListArea area)
    {
        int numberAwardedInArea = 0;
        foreach(Goal goal in goals)
        {
            if(goal.awarded && goal.goalInfo.goalList == area)
            {
                numberAwardedInArea++;
            }
        }
        return numberAwardedInArea;
    }

    /// <summary>
    /// AchievementAwarder treats 0 as a completed area.
    /// </summary>
    public int NumberUnawardedInArea(GoalListArea area)
    {
        int numberUnawardedInArea = 0;
        foreach(Goal goal in goals)
        {
            if(!goal.awarded && goal.goalInfo.goalList == area)
            {
                numberUnawardedInArea ++;
            }
        }

        return numberUnawardedInArea;
    }
    
    
    public int NumberAwardedInAnyArea()
    {
        int numberAlreadyAwarded = 0;

        foreach(Goal goal in goals)
        {
            if(goal.awarded)
            {
                numberAlreadyAwarded++;
            }
        }

        return numberAlreadyAwarded;
    }

    /// <summary>
    /// Returns the first waiting goal in GoalNames order, or null if none is waiting.
    /// </summary>
    public Goal GetGoalAwaitingPopUp()
    {
        foreach(var goal in goals)
        {
            if(goal.isWaitingForPopUp)
            {
                return goal;
            }
        }
        
        return null;
    }

    public void AnnounceNewListUnlocked()
    {
        newGoalNotificationRequested = true;
        newNotificationIsFullList = true;
    }

    public void AnnounceExtraPagesUnlocked()
    {
        newGoalNotificationRequested = true;
        newNotificationIsExtraGoalPages = true;
    }

    public static bool AreaIsExtra(GoalListArea area)
    {
        return area == GoalListArea.Extra0 || 
        area == GoalListArea.Extra1 || 
        area == GoalListArea.Extra2 || 
        area == GoalListArea.Extra3;
    }

    /// <summary>
    /// Goals that are not yet awarded are left untouched, so they still take the first-award path.
    /// </summary>
    public static void SetAllToReawardable()
    {
        foreach(var goal in instance.goals)
        {
            if(goal.awarded)
            {
                goal.SetToReawardable();
            }
        }
    }

    /// <summary>
    /// Linear search by goalName; logs and returns null when no goal matches.
    /// </summary>
    public static Goal GetGoalByName(string goalName)
    {
        foreach(var goal in instance.goals)
        {
            if(goal.goalInfo.goalName == goalName)
            {
                return goal;
            }
        }
        Debug.Log("can't find goal: " + goalName);
        return null;
    }

    public void OnActivateFinale()
    {
        // Between activateFinale and deactivateFinale, reawards are still recorded but raise no
        // pop-up.
        dontAnnounceReawards = true;
    }

    public void OnDeactivateFinale()
    {
        dontAnnounceReawards = false;
    }
}
