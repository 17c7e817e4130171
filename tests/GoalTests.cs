using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class GoalTests
{
    /// Boots into the world on save slot 0 (after `beforeLoad` has filled its data), with the
    /// speed-challenge timer the goal pages read, player 0's goose honked in, and a goal pop-up.
    static GoalPopUp EnterWorld(Action beforeLoad = null)
    {
        // A fresh process starts with stamps off; the flag is static and outlives Engine.Reset.
        GoalManager.readyForStamps = false;
        Scene.Boot();
        SaveManager.SetSlot(0);
        beforeLoad?.Invoke();
        Loading.LoadWorld();
        Assert.True(Scene.FramesUntil(() => UnityEngine.Object.FindObjectOfType<GameManager>() != null && GameManager.instance.readyForGeese, 200));
        GoalManager.instance.speedyGoalTimer = Scene.Add<TimerSwitchTrigger>("speedy goal timer", t => {
            t.switchReference.directReference = WorldScene.peckSwitch;
            t.timeToWait = 600f;
            t.tickUpWhenInThisState = -1;
        });
        Scene.Press(RewiredConsts.Action.Honk);
        // The checklist lines' look (the world's strikethrough prefab has none).
        StrikethroughStyleSet style = ScriptableObject.CreateInstance<StrikethroughStyleSet>();
        style.strikethroughLinePrefab = new GameObject("line");
        style.strikethroughLinePrefab.AddComponent<MeshRenderer>().material = new Material((Shader)null);
        foreach (Goal goal in GoalManager.instance.goals.Where(g => g.strikethrough != null))
            foreach (Strikethrough strike in (goal.subGoalStrikethroughs ?? new Strikethrough[0]).Append(goal.strikethrough))
                strike.styleSet = style;
        return Scene.Add<GoalPopUp>("goal pop-up", p => {
            p.gameObject.AddComponent<Animator>();
            p.textField = p.gameObject.AddComponent<TextMeshPro>();
            p.normalScrap = new GameObject("normal scrap");
            p.extraChallengeScrap = new GameObject("extra challenge scrap");
            GameObject notice = new GameObject("new item notice");
            notice.AddComponent<TextMeshPro>();
            p.newChecklistItemTextField = notice.AddComponent<LocalizedText>();
            p.newItemTextKey = "NEWTODO";
        });
    }

    /// The pop-up's animator enters its waiting state (the state's GoalReadyBehaviour runs).
    static void Ready(GoalPopUp popUp)
    {
        ScriptableObject.CreateInstance<GoalReadyBehaviour>().OnStateEnter(popUp.GetComponent<Animator>(), new AnimatorStateInfo(), 0);
    }

    /// Brings the world's light prop into the goal home's zone, which awards the world's goal.
    static void BringPropHome()
    {
        WorldScene.lightProp.transform.position = WorldScene.goalHome.transform.position + Vector3.up * 0.2f;
        Scene.Frames(2);
    }

    static void Award(string goalName)
    {
        SwitchEventManager.TriggerEvent("award-" + goalName);
    }

    static int ActiveStamps(Goal goal)
    {
        return goal.checklist.goalStamper.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);
    }

    [Fact]
    public void CompletingAGoalSavesItPopsItUpAndStrikesItsChecklistLine()
    {
        GoalPopUp popUp = EnterWorld();
        Goal goal = GoalManager.GetGoalByName(WorldScene.goalName);
        Strikethrough strike = goal.strikethrough;
        Assert.False(strike.gameObject.activeSelf);

        Ready(popUp);
        BringPropHome();

        Assert.True(goal.awarded);
        SaveManager.SetSlot(0);
        Assert.True(SaveGameData.GetBoolValue(WorldScene.goalName));
        Assert.True(popUp.GetComponent<Animator>().GetBool("ShowGoalPopUp"));
        Assert.Equal("have a picnic", popUp.textField.text);
        Assert.True(popUp.normalScrap.activeSelf);
        Assert.False(popUp.extraChallengeScrap.activeSelf);
        Assert.True(strike.gameObject.activeSelf);

        // Opening the to-do list draws the line across the goal's text.
        Scene.Press(RewiredConsts.Action.goals);
        Assert.Equal("have a picnic", strike.spanString);
        Assert.Single(strike.strikethroughLines);
        Assert.True(strike.strikethroughLines[0].transform.localScale.x > 0f);
        Scene.NoExceptions();
    }

    [Fact]
    public void AfterTheFinaleAReplayedGoalIsAnnouncedAgainAndStamped()
    {
        GoalPopUp popUp = EnterWorld(() => {
            SaveGameData.SetBoolValue("goalFinale", true, autoSave: false);
            SaveGameData.SetBoolValue(WorldScene.goalName, true, autoSave: false);
        });
        Goal goal = GoalManager.GetGoalByName(WorldScene.goalName);
        Assert.True(GoalManager.readyForStamps);
        Assert.True(goal.awarded && goal.canBeReawarded);

        // A goal loaded from the save can be replayed, and until then it has no stamp.
        Scene.Press(RewiredConsts.Action.goals);
        Assert.Equal(0, ActiveStamps(goal));
        Scene.Press(RewiredConsts.Action.goals);

        Ready(popUp);
        BringPropHome();
        Assert.False(goal.canBeReawarded);
        Assert.True(popUp.GetComponent<Animator>().GetBool("ShowGoalPopUpReaward"));

        Scene.Press(RewiredConsts.Action.goals);
        Assert.Equal(1, ActiveStamps(goal));
        Scene.NoExceptions();
    }

    [Fact]
    public void ReawardsAreSilentDuringTheFinaleAndCreditsMakeDoneGoalsReplayable()
    {
        GoalPopUp popUp = EnterWorld();
        Goal goal = GoalManager.GetGoalByName("goalGarden");
        Award("goalGarden");
        Assert.Same(goal, GoalManager.instance.GetGoalAwaitingPopUp());
        goal.isWaitingForPopUp = false;

        // Awarded once, a goal ignores its award until the credits have rolled.
        Award("goalGarden");
        Assert.Null(GoalManager.instance.GetGoalAwaitingPopUp());
        InGameUI.instance.finaleCreditsSequence.finaleCredits.CreditsOver();
        Assert.True(goal.canBeReawarded);

        SwitchEventManager.TriggerEvent("activateFinale");
        Award("goalGarden");
        Assert.False(goal.canBeReawarded);
        Assert.Null(GoalManager.instance.GetGoalAwaitingPopUp());
        Scene.NoExceptions();
    }

    [Fact]
    public void ScavengerHuntCrossesOffItsSubGoalsThenAwardsAndRetiresThem()
    {
        EnterWorld(() => {
            LocalizationManager.instance.localizedText["GOAL_PICNICEXTRA"] = "~~sandwich~~, ~~apple~~";
        });
        Goal goal = GoalManager.GetGoalByName("goalPicnic");
        Strikethrough sandwich = goal.subGoalStrikethroughs[0];
        Strikethrough apple = goal.subGoalStrikethroughs[1];
        Assert.Equal("apple", apple.spanString);

        Vector3 blanket = new Vector3(6f, 0f, -6f);
        Scene.Add<ScavengerHunt>("picnic blanket", h => {
            h.transform.position = blanket;
            BoxCollider zone = h.gameObject.AddComponent<BoxCollider>();
            zone.isTrigger = true;
            zone.size = new Vector3(2f, 1f, 2f);
            h.SingleHuntables = new[] {
                new ScavengerHunt.SingleHuntable { propReference = new PropReference { directReference = WorldScene.personProp },
                    subGoalInfo = new ScavengerHunt.SubGoalInfo { subGoalName = "subGoalSandwich" } },
                new ScavengerHunt.SingleHuntable { propReference = new PropReference { directReference = WorldScene.lightProp },
                    subGoalInfo = new ScavengerHunt.SubGoalInfo { subGoalName = "subGoalApple" } },
            };
            h.huntCompleteEventName = "award-goalPicnic";
        });
        Scene.Frames(2);

        WorldScene.lightProp.transform.position = blanket;
        Scene.Frames(2);
        Assert.True(apple.gameObject.activeSelf);
        Assert.False(sandwich.gameObject.activeSelf);
        WorldScene.lightProp.transform.position = blanket + Vector3.right * 5f;
        Scene.Frames(2);
        Assert.False(apple.gameObject.activeSelf);

        WorldScene.lightProp.transform.position = blanket;
        WorldScene.personProp.transform.position = blanket + Vector3.forward * 0.5f;
        Scene.Frames(2);
        Assert.True(goal.awarded);

        // Once the goal is won its crossed-off items stay crossed off.
        WorldScene.lightProp.transform.position = blanket + Vector3.right * 5f;
        Scene.Frames(2);
        Assert.True(apple.gameObject.activeSelf && sandwich.gameObject.activeSelf);
        Scene.NoExceptions();
    }

    [Fact]
    public void AreaGoalsUnhideTheHiddenGoalWinTheSpeedChallengeAndLeadToTheHundredPercentGoal()
    {
        EnterWorld();
        string[] garden = { "goalGarden", "goalWet", "goalKeys", "goalHat", "goalRake", "goalPicnic", "goalHammering" };
        Goal hammering = GoalManager.GetGoalByName("goalHammering");
        foreach (string name in garden.Take(4)) Award(name);
        Assert.True(hammering.hidden);
        Award("goalRake");
        Assert.False(hammering.hidden);
        Assert.True(GoalManager.instance.newGoalNotificationRequested);

        Goal speedyGarden = GoalManager.GetGoalByName("goalSpeedyGarden");
        Award("goalPicnic");
        Assert.False(speedyGarden.awarded);
        Award("goalHammering");
        Assert.True(speedyGarden.awarded);

        // After time is up the shops' challenge is lost, however the shops are finished.
        SwitchEventManager.TriggerEvent(SpeedyGoal.timesUpEventName);
        foreach (string name in new[] { "goalBroom", "goalPhonebooth", "goalGetInShop", "goalWrongGlasses", "goalBuyBack", "goalShopping", "goalGarage" })
            Award(name);
        Goal speedyShops = GoalManager.GetGoalByName("goalSpeedyShops");
        Assert.False(speedyShops.awarded);
        Assert.Equal(SpeedyGoal.goalTooLate, speedyShops.getGoalTimingText());

        Goal goal100 = GoalManager.GetGoalByName("goal100");
        foreach (GoalInfo info in GoalNames.data.Where(g => g.goalName != "goal100")) Award(info.goalName);
        Assert.True(goal100.awarded);
        Scene.NoExceptions();
    }
}
