/*
 * Plays goal scenarios in the world scene and checks what the player sees afterwards. Goals are
 * won either by moving props into zones or by firing award events by name. After frames are
 * stepped, each test checks the goal's awarded and reawardable flags, the saved flag, the pop-up's
 * text and last animator trigger, and the checklist's strikethroughs and stamps. Save entries that
 * a start must already see are written from the atMenu callback of Scene.World, while the menu is
 * still up.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GoalTests
{
    /// Brings the world's light prop into the goal home's zone, which awards the world's goal.
    static void BringPropHome()
    {
        // The prop is put 0.2 m above the home's position, and two frames are stepped so the move
        // is seen before the caller's assertions run.
        WorldScene.lightProp.transform.position = WorldScene.goalHome.transform.position + Vector3.up * 0.2f;
        Scene.Frames(2);
    }

    static void Award(string goalName)
    {
        // Fires the switch event "award-" plus the name; for example, Award("goalGarden") triggers
        // "award-goalGarden". This wins the goal without any prop play.
        SwitchEventManager.TriggerEvent("award-" + goalName);
    }

    static int ActiveStamps(Goal goal)
    {
        // Enumerating a Transform yields only its direct children. Each stamp is counted by
        // activeSelf rather than activeInHierarchy, so it still counts while the checklist page is
        // closed.
        return goal.checklist.goalStamper.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);
    }

    [Fact]
    public void CompletingAGoalSavesItPopsItUpAndStrikesItsChecklistLine()
    {
        Scene.World();
        GoalPopUp popUp = WorldScene.goalPopUp;
        Goal goal = GoalManager.GetGoalByName(WorldScene.goalName);
        Strikethrough strike = goal.strikethrough;
        Assert.False(strike.gameObject.activeSelf);

        BringPropHome();

        Assert.True(goal.awarded);
        // Slot 0 is selected before reading, so the bool below is read from that slot's data.
        SaveManager.SetSlot(0);
        Assert.True(SaveGameData.GetBoolValue(WorldScene.goalName));
        // The pop-up shows once its animator is back in its ready state.
        Assert.True(Scene.FramesUntil(() => popUp.textField.text == "the picnic", 150));
        // lastTrigger is the last trigger set on the animator. A first award uses ShowGoalPopUp,
        // while a reaward after the finale uses ShowGoalPopUpReaward, as the next test checks.
        Assert.Equal("ShowGoalPopUp", popUp.GetComponent<Animator>().lastTrigger);
        // An ordinary goal shows the normal scrap and hides the extra-challenge one.
        Assert.True(popUp.normalScrap.activeSelf);
        Assert.False(popUp.extraChallengeScrap.activeSelf);
        Assert.True(strike.gameObject.activeSelf);

        // Opening the to-do list draws the line across the goal's text.
        Scene.Press(RewiredConsts.Action.goals);
        // spanString is the text the line is drawn across, here the goal's title. One line covers
        // it, and a scale above zero means the line has been drawn out.
        Assert.Equal("the picnic", strike.spanString);
        Assert.Single(strike.strikethroughLines);
        Assert.True(strike.strikethroughLines[0].transform.localScale.x > 0f);
        Scene.NoExceptions();
    }

    [Fact]
    public void AfterTheFinaleAReplayedGoalIsAnnouncedAgainAndStamped()
    {
        // The save marks the finale as done and the world's goal as already won, so the world
        // loads with both flags set.
        Scene.World(atMenu: () => Scene.WriteSlot(0, data => {
            data.GetSaveEntry("goalFinale").boolValue = true;
            data.GetSaveEntry(WorldScene.goalName).boolValue = true;
        }));
        GoalPopUp popUp = WorldScene.goalPopUp;
        Goal goal = GoalManager.GetGoalByName(WorldScene.goalName);
        // With the finale in the save, stamps are enabled, and a goal won before it can be awarded
        // again.
        Assert.True(GoalManager.readyForStamps);
        Assert.True(goal.awarded && goal.canBeReawarded);

        // A goal loaded from the save can be replayed, and until then it has no stamp.
        Scene.Press(RewiredConsts.Action.goals);
        Assert.Equal(0, ActiveStamps(goal));
        // Pressing again closes the list, so the press after the award opens it afresh.
        Scene.Press(RewiredConsts.Action.goals);

        BringPropHome();
        // The reaward uses up canBeReawarded; the pop-up then plays its reaward trigger within 150
        // frames.
        Assert.False(goal.canBeReawarded);
        Assert.True(Scene.FramesUntil(() => popUp.GetComponent<Animator>().lastTrigger == "ShowGoalPopUpReaward", 150));

        Scene.Press(RewiredConsts.Action.goals);
        // The replay adds exactly one active stamp.
        Assert.Equal(1, ActiveStamps(goal));
        Scene.NoExceptions();
    }

    [Fact]
    public void AfterTheFinaleTheExtraPagesAreAnnouncedOnTheFirstStartOnly()
    {
        // Only the finale flag is saved, so on the first start the pop-up's new-item notice uses
        // the extra-pages string.
        Scene.World(atMenu: () => Scene.WriteSlot(0, data => data.GetSaveEntry("goalFinale").boolValue = true));
        LocalizedText notice = WorldScene.goalPopUp.newChecklistItemTextField;
        Assert.True(Scene.FramesUntil(() => notice.StringTableId == "NEWTODO_EXTRAPAGES", 150));

        // Restart keeps the same persistent data path, so the second start reads the save the
        // first one left.
        Scene.Restart(Application.persistentDataPath);
        Scene.IntoWorld();
        Assert.True(Scene.FramesUntil(() => GameManager.instance.readyForGeese, 300));
        Scene.Press(RewiredConsts.Action.Honk);
        // The earlier reference belongs to the first start's world, so the notice is looked up
        // again.
        notice = WorldScene.goalPopUp.newChecklistItemTextField;
        Scene.Frames(150);
        // On the second start the notice is the plain NEWTODO string, so the extra-pages
        // announcement is not repeated.
        Assert.Equal("NEWTODO", notice.StringTableId);
        Scene.NoExceptions();
    }

    [Fact]
    public void ReawardsAreSilentDuringTheFinaleAndCreditsMakeDoneGoalsReplayable()
    {
        Scene.World();
        Goal goal = GoalManager.GetGoalByName("goalGarden");
        Award("goalGarden");
        Assert.Same(goal, GoalManager.instance.GetGoalAwaitingPopUp());
        // The first award queued the goal for its pop-up. Clearing the flag by hand lets the next
        // check see whether a second award queues it again.
        goal.isWaitingForPopUp = false;

        // Awarded once, a goal ignores its award until the credits have rolled.
        Award("goalGarden");
        Assert.Null(GoalManager.instance.GetGoalAwaitingPopUp());
        // Ending the credits makes already-won goals reawardable.
        InGameUI.instance.finaleCreditsSequence.finaleCredits.CreditsOver();
        Assert.True(goal.canBeReawarded);

        // During the finale a reaward still uses up canBeReawarded, but it queues no pop-up.
        SwitchEventManager.TriggerEvent("activateFinale");
        Award("goalGarden");
        Assert.False(goal.canBeReawarded);
        Assert.Null(GoalManager.instance.GetGoalAwaitingPopUp());
        Scene.NoExceptions();
    }

    [Fact]
    public void ScavengerHuntCrossesOffItsSubGoalsThenAwardsAndRetiresThem()
    {
        Scene.World();
        Goal goal = GoalManager.GetGoalByName("goalPicnic");
        Strikethrough sandwich = goal.subGoalStrikethroughs[0];
        Strikethrough apple = goal.subGoalStrikethroughs[1];
        // Index 1 is checked to be the apple line, so the two indices' names below rest on the
        // span and not on order alone.
        Assert.Equal("apple", apple.spanString);

        // The hunt's own position serves as the blanket, the spot where its items are brought.
        Vector3 blanket = Object.FindObjectOfType<ScavengerHunt>().transform.position;

        // On the blanket the light prop crosses off the apple alone. Moved 5 m away, its line is
        // hidden again.
        WorldScene.lightProp.transform.position = blanket;
        Scene.Frames(2);
        Assert.True(apple.gameObject.activeSelf);
        Assert.False(sandwich.gameObject.activeSelf);
        WorldScene.lightProp.transform.position = blanket + Vector3.right * 5f;
        Scene.Frames(2);
        Assert.False(apple.gameObject.activeSelf);

        WorldScene.lightProp.transform.position = blanket;
        // With the light prop back and the person prop 0.5 m off, both items are on the blanket,
        // and the goal is won.
        WorldScene.personProp.transform.position = blanket + Vector3.forward * 0.5f;
        Scene.Frames(2);
        Assert.True(goal.awarded);

        // Once the goal is won its crossed-off items stay crossed off.
        WorldScene.lightProp.transform.position = blanket + Vector3.right * 5f;
        Scene.Frames(2);
        // Both lines stay shown even though the light prop has left the blanket.
        Assert.True(apple.gameObject.activeSelf && sandwich.gameObject.activeSelf);
        Scene.NoExceptions();
    }

    [Fact]
    public void AreaGoalsUnhideTheHiddenGoalWinTheSpeedChallengeAndLeadToTheHundredPercentGoal()
    {
        Scene.World();
        // These are the seven garden goals. Awarding the first four leaves the hammering goal
        // hidden until the rake's award unhides it.
        string[] garden = { "goalGarden", "goalWet", "goalKeys", "goalHat", "goalRake", "goalPicnic", "goalHammering" };
        Goal hammering = GoalManager.GetGoalByName("goalHammering");
        foreach (string name in garden.Take(4)) Award(name);
        Assert.True(hammering.hidden);
        Award("goalRake");
        Assert.False(hammering.hidden);
        // Unhiding a goal also requests a new-goal notification.
        Assert.True(GoalManager.instance.newGoalNotificationRequested);

        Goal speedyGarden = GoalManager.GetGoalByName("goalSpeedyGarden");
        // After six of the seven garden goals the speed challenge is still open; hammering, the
        // seventh, wins it.
        Award("goalPicnic");
        Assert.False(speedyGarden.awarded);
        Award("goalHammering");
        Assert.True(speedyGarden.awarded);

        Goal speedyShops = GoalManager.GetGoalByName("goalSpeedyShops");
        // Before time runs out, the shops' challenge text reports the minutes left.
        Assert.Equal("9 minutes left", LocalizationManager.GetLocalizedValue(speedyShops.getGoalTimingText()));

        // After time is up the shops' challenge is lost, however the shops are finished.
        SwitchEventManager.TriggerEvent(SpeedyGoal.timesUpEventName);
        // These seven shop goals are awarded after the times-up event.
        foreach (string name in new[] { "goalBroom", "goalPhonebooth", "goalGetInShop", "goalWrongGlasses", "goalBuyBack", "goalShopping", "goalGarage" })
            Award(name);
        Assert.False(speedyShops.awarded);
        // Once time is up, the timing text is the too-late key itself.
        Assert.Equal(SpeedyGoal.goalTooLate, speedyShops.getGoalTimingText());

        Goal goal100 = GoalManager.GetGoalByName("goal100");
        // Every goal in GoalNames.data except goal100 is awarded, including the ones already won
        // above; that alone wins goal100.
        foreach (GoalInfo info in GoalNames.data.Where(g => g.goalName != "goal100")) Award(info.goalName);
        Assert.True(goal100.awarded);
        Scene.NoExceptions();
    }
}
