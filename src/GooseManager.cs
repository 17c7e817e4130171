/*
 * Handles input for one player. GameManager.Start creates one per goose, each bound to the Rewired
 * player matching that goose's playerNumber. Each Update, called from GameManager, lets an
 * inactive player join with Honk once readyForGeese is set and the credits are not playing, which
 * activates all geese. It also tracks the last input time and, in exhibition mode, restarts after
 * 180 idle seconds. Activate initializes, enables and places the goose, then notifies the UI,
 * GameManager, music and goals.
 */
using UnityEngine;
using Rewired;

public class GooseManager {
    const int cycleWithinAreaPositiveAction = RewiredConsts.Action.DPadRight;
    const int cycleWithinAreaNegativeAction = RewiredConsts.Action.DPadLeft;

    Player player;
    bool created;
    Goose goose;


    public GooseManager(Goose useThisGoose) {
        goose = useThisGoose;

        player = ReInput.players.GetPlayer(goose.playerNumber);
    }

    string joinButton = "Honk";
    string quitButton = "deactivate"; //i want them to be distinct in case someone wants to assign honk to select, but still...
    float timeAtLastInput;

    
    public void Update() {        
        bool gooseIsActive = goose.isActiveAndEnabled;

        // Pushing the stick past half deflection counts as input, the same as any button press.
        bool joyStickGivesInput = (goose.stickAim.magnitude > .5f);
        bool anyButtonGivesInput = (player.GetAnyButtonDown() || joyStickGivesInput);

        if (GameManager.instance.readyForGeese
                && !gooseIsActive  && !InGameUI.instance.finaleCreditsArePlaying
                && player.GetButtonDown(joinButton) ) {

            // Joining activates every goose, not only this player's.
            BaseMultiplayerManager.playerWhoHonkedToStart = player;
            GameManager.instance.ActivateAllGeese();
            timeAtLastInput = Time.time;
        }
        else if (gooseIsActive && anyButtonGivesInput) {
            timeAtLastInput = Time.time;
        }
        else if (GameSettings.currentSettings.isInExhibitionMode && gooseIsActive && Time.time - timeAtLastInput > 180f) {
            WaitMenu.Restart();
        }


        if (gooseIsActive && player.GetButtonDown(quitButton)) {
            // Negative infinity makes the idle gap endless. In exhibition mode, the next frame
            // without input while the goose is still active triggers the restart.
            timeAtLastInput = float.NegativeInfinity;
        }

        if (player.GetButtonDown(cycleWithinAreaPositiveAction)) {
            CycleWithinArea(1);
        }
        if (player.GetButtonDown(cycleWithinAreaNegativeAction)) {
            CycleWithinArea(-1);
        }
    }

    public void Activate() {
        goose.Initialize();
        goose.gameObject.SetActive(true);
        goose.enabled = true;

        if (!string.IsNullOrEmpty(GameSettings.currentSettings.overrideSpawnWithThis)) {
            // The object named by the setting must be registered and have a Transform, or
            // GetRegisteredObject returns null here.
            goose.transform.position = GameCollections.GetRegisteredObject<Transform>(GameSettings.currentSettings.overrideSpawnWithThis).transform.position;
        } else {
            GooseSpawn.PlaceGooseAt(goose, AreaTracker.mostRecentArea);
        }

        InGameUI.SetGooseActive();
        GameManager.instance.PlayersChanged();
        MusicMachine.instance.musicDecider.StopCreditsRun();

        GoalManager.OnGooseStart();
    }

    void CycleWithinArea(int delta) {
        CameraManager camManager = GameManager.instance.cameraManager;
        camManager.followWhenIdle = FolkMap.CyclePeople(camManager.followWhenIdle, delta);
    }

    void CycleCameraTarget(int delta) {
        CameraManager camManager = GameManager.instance.cameraManager;

        int startInt = (int)camManager.followWhenIdle;
        int folkCount = System.Enum.GetNames(typeof(Folk)).Length;

        // The index wraps by the number of Folk values. With 5 values, start 0 and delta -1, the
        // result is (0 - 1 + 5) % 5 = 4. Landing on 0 recurses one more step, so index 0 is
        // skipped.
        int nextInt = (startInt + delta + folkCount) % folkCount;

        camManager.followWhenIdle = (Folk)nextInt;

        if (nextInt == 0) CycleCameraTarget(delta);
    }
}
