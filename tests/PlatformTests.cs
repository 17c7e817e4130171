/*
 * Checks the platform hooks from boot and the world: the Steam connection, achievements unlocked
 * by goal-award events, the autosave's play time and how the next session carries it on, and the
 * PS4 light bar. Each test starts from Scene.Boot or Scene.World, which use a new temporary save
 * folder and clear Achievement.Triggered. Unlocks are read from that list.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Rewired;
using Rewired.Platforms.PS4;
using SteamAchievement = Steamworks.Data.Achievement;
using UnityEngine;
using Xunit;

public class PlatformTests
{
    [Fact]
    public void BaseManagerStartConnectsSteamAndLogsTheUser()
    {
        Scene.Boot();

        Assert.True(SteamManager.steamIsActive);
        Assert.Contains("connected to steam as user " + Steamworks.SteamClient.Name, Debug.lines);
        Scene.NoExceptions();
    }

    [Fact]
    public void AwardingAGoalUnlocksItsAchievementAndTheLastGoalOfAnAreaUnlocksTheArea()
    {
        Scene.World();

        // One goal unlocks only its own achievement; the area one needs every Garden goal.
        SwitchEventManager.TriggerEvent("award-goalCabbage");
        Assert.Contains("ACH_YUMMY", SteamAchievement.Triggered);
        Assert.DoesNotContain("ACH_GARDEN", SteamAchievement.Triggered);

        foreach (Goal goal in GoalManager.instance.goals)
        {
            // This loop also awards goalCabbage again, so the area unlock must still follow a
            // repeat award.
            if (goal.goalInfo.goalList == GoalListArea.Garden) SwitchEventManager.TriggerEvent("award-" + goal.goalInfo.goalName);
        }
        Assert.Contains("ACH_GARDEN", SteamAchievement.Triggered);
        Scene.NoExceptions();
    }

    [Fact]
    public void UnlocksAreDroppedWithoutSteamAndSavedGoalsDoNotUnlockOnLoad()
    {
        // Slot 0 is written with goalCabbage already done before the menus load it.
        Scene.World(atMenu: () => Scene.WriteSlot(0, data => data.GetSaveEntry("goalCabbage").boolValue = true));
        Assert.True(GoalManager.GetGoalByName("goalCabbage").awarded);
        Assert.DoesNotContain("ACH_YUMMY", SteamAchievement.Triggered);

        // Once Steam is closed, a new award unlocks nothing.
        SteamManager.Close();
        SwitchEventManager.TriggerEvent("award-goalLockout");
        Assert.DoesNotContain("ACH_NASTY", SteamAchievement.Triggered);
    }

    [Fact]
    public void AutosaveWritesThePlayTimeAndTheNextSessionCarriesItOn()
    {
        Scene.World();
        Scene.Frames(200);
        float played = GameManager.instance.totalPlayTime;

        SwitchEventManager.TriggerEvent("award-goalCabbage");

        string file = Path.Combine(Application.persistentDataPath, "savegame0.save");
        Assert.True(File.Exists(file));
        // The log reports minutes, and 200 frames is still under a minute.
        Assert.Contains(Debug.lines, l => l.StartsWith("saved due to goalCabbage Total play time (minutes): 0"));
        SaveManager.SetSlot(0);
        Assert.True(SaveGameData.GetBoolValue("goalCabbage"));
        // The saved time is truncated to whole units; a play time of 4.7 is stored as 4.
        Assert.Equal((int)played, SaveGameData.GetIntValue(GameManager.savedTimeKey));
        Assert.True(played >= 4f);

        // the next session (the pause menu's reset) carries the saved time on
        GameManager before = GameManager.instance;
        // Opens the pause menu and confirms its reset, which starts a new GameManager.
        Scene.Press(RewiredConsts.Action.pause);
        Scene.Press(RewiredConsts.Action.DPadDown);
        Scene.Press(RewiredConsts.Action.UIConfirm);
        Scene.Press(RewiredConsts.Action.DPadLeft);
        Scene.Press(RewiredConsts.Action.UIConfirm);
        // Waits for a new, non-null GameManager to replace the old one.
        Assert.True(Scene.FramesUntil(() => GameManager.instance != before && GameManager.instance != null, 60));
        Scene.Frame();
        GameManager next = GameManager.instance;
        Assert.Equal((int)played, next.timeFromPreviousSessions);
        Assert.True(next.totalPlayTime >= (int)played);
    }

    [Fact]
    public void LightBarStartsWhiteOnAPadAndFlashesOrangeWhenTheGooseHonks()
    {
        Scene.World();
        // Connected with the GUID that ControllerManager uses for a DS4 pad.
        Joystick pad = ReInput.controllers.ConnectJoystick("DualShock 4", ControllerManager.DS4_CONTROLLER_GUID, true);
        PS4GamepadExtension light = pad.GetExtension<PS4GamepadExtension>();
        Assert.Equal(PS4LightBar.GetColor(LightBarColor.LightBarWhite), light.lightColor);

        GameManager.instance.allGeese[0].gooseHonker.PlayGlobalHonk();
        Assert.Equal(PS4LightBar.GetColor(LightBarColor.LightBarOrange), light.lightColor);
        Scene.Frames(30);
        // The orange flash fades back to white within 30 frames.
        Assert.Equal(PS4LightBar.GetColor(LightBarColor.LightBarWhite), light.lightColor);
        Scene.NoExceptions();
    }
}
