/*
 * Scene-level manager for one game session. Awake makes this the singleton, sets IsReady and
 * gameWorldActive, and builds the empty group transforms. Start reads earlier play time and
 * creates one GooseManager for each preferred player from the first allGeese entries. It then sets
 * the honk screen and requests a transition whose callback lets geese join. Update fires
 * onLateStart once and then drives each GooseManager, which calls back into ActivateAllGeese and
 * PlayersChanged. OnDestroy clears both flags again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Rewired;


public class GameManager : MonoBehaviour {
    public static bool IsReady { get; private set; } = false;
    /// <summary>
    /// Sets IsReady when the instance is found by scene search; Awake also sets it when it
    /// assigns the field directly.
    /// </summary>
    public static GameManager instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<GameManager>();
                if (_instance == null) {
                    Debug.LogWarning("Attempting to access Game Manager prior to an instance being added to the scene.");
                } else IsReady = true;
            }
            return _instance;
        }
    }
    /// <summary>
    /// IsReady is checked first, so goalManager is read only once an instance is known. The result
    /// stays false until goalManager is assigned.
    /// </summary>
    public static bool IsGoalManagerReady => IsReady && instance.goalManager != null;
    static GameManager _instance;
    [HideInInspector] public GeneratedGroups generatedGroups;
    [HideInInspector] public CameraManager cameraManager;
    [HideInInspector] public Camera mainCamera;
    [HideInInspector] public GoalManager goalManager;
    public List<Goose> allGeese;
    public PropXraySharedData propXraySharedData;
    public PropSharedData propSharedData;
    GooseManager[] gooseManagers;
    [HideInInspector] public AreaTracker areaTracker;
    public Action<Goose> onGooseStart;
    public AmbienceManager ambienceManager;
    public Action onLateStart;
    public float timeFromPreviousSessions;
    public float timeAtSessionStart;

    [Header("important game objects")]
    public JobReference tugOfWarGenericJob;

    public bool readyForGeese;

    bool hasLateStarted;

    public class GeneratedGroups {
        public Transform people;
        public Transform looseProps;
        public Transform ideals;

        Transform AddEmpty(string name, Transform parent) {
            GameObject g = new GameObject();
            g.transform.parent = parent;
            g.name = name;
            return g.transform;
        }

        public void Initialize() {
            // Initialize relies on instance already being this manager. Awake assigns _instance
            // before it calls Initialize.
            Transform generatedGroups = AddEmpty("GeneratedGroups",instance.transform);
            people = AddEmpty("people",generatedGroups);
            looseProps = AddEmpty("looseProps",generatedGroups);
            ideals = AddEmpty("ideals",generatedGroups);
        }
    }

    /// <summary>
    /// Save key for the total seconds played, stored as a whole number.
    /// </summary>
    public static string savedTimeKey = "timePlayed";


    public void Awake() {
        _instance = this;
        IsReady = true;
        generatedGroups = new GeneratedGroups();
        generatedGroups.Initialize();

        BaseManager.gameWorldActive = true;

        readyForGeese = false;

        // In exhibition mode each world load starts from fresh save data rather than the loaded
        // data.
        if (GameSettings.currentSettings.isInExhibitionMode) {
            SaveManager.instance.currentData = new SaveGameData();
        }
    }

    public void Start() {
        timeAtSessionStart = Time.time;

        // Seconds played in earlier sessions. totalPlayTime adds the time since timeAtSessionStart
        // to this value.
        timeFromPreviousSessions = SaveGameData.GetIntValue(savedTimeKey);

        areaTracker = new AreaTracker();

        int playerCount = BaseManager.instance.baseMultiplayerManager.preferredPlayerCount;
        Debug.Log("starting a new seesion with this many geese: " + playerCount);

        // allGeese must hold at least playerCount geese, or the indexing below throws.
        gooseManagers = new GooseManager[playerCount];
        for (int playerNum = 0; playerNum < playerCount; playerNum++) {
            gooseManagers[playerNum] = new GooseManager(allGeese[playerNum]);
        }

        // The honk screen shows here because no goose has been activated yet.
        PlayersChanged();

        if (MainMenuBase.instance.splashScreenHasPlayed) {
            InGameUI.SetHonkScreenShowing(false);
        } else {
            SetHonkScreenActive();
        }

        // SetHonkScreenActive is passed as the transition callback. Through it readyForGeese
        // becomes true, and GooseManager needs that flag before any player can join.
        TransitionController.RequestTransition(false, SetHonkScreenActive, TransitionController.TransitionType.FadeToWhiteSlow, false);
        
       
        tugOfWarGenericJob.Initialize();
    }

    public void SetHonkScreenActive() {
        InGameUI.SetHonkScreenShowing(true);
        readyForGeese = true;
    }

    public static void SaveTimePlayed() {
        // Stores whole seconds and drops the fraction, so 125.7 is saved as 125.
        SaveGameData.SetIntValue(savedTimeKey, (int)instance.totalPlayTime, false);
    }

    public static int GetMinutesPlayed() {
        if (BaseManager.gameWorldActive) {
            // For example, 125 seconds gives 2 minutes. The value -1 means no game world is
            // active.
            return (int)instance.totalPlayTime / 60;
        } else {
            return -1;
        }
    }

    public int activeGooseCount {
        get {
            int count = 0;
            foreach (Goose g in allGeese) {
                if (g.isActiveAndEnabled) count++;
            }

            return count;
        }
    }

    public float totalPlayTime {
        // If earlier sessions gave 600, the session began at Time.time 10 and it is now 70, the
        // total is 600 + 70 - 10 = 660.
        get { return Time.time + timeFromPreviousSessions - timeAtSessionStart; }
    }


    void Update() {
      
        // Runs onLateStart once, on the first Update, after every Start has run.
        if (!hasLateStarted) {
            hasLateStarted = true;
            if (onLateStart != null) onLateStart();
        }
        foreach (GooseManager gm in gooseManagers) {
            gm.Update();
        }
    }

    /// <summary>
    /// Once the frame's updates and inverse kinematics are done, each IPostIKUpdatable gets its
    /// PostIKUpdate (the goose's grab highlight, imagined ideals, grounded feet, focus).
    /// </summary>
    void LateUpdate() {
        // Every MonoBehaviour in the scene is scanned each frame. Those that are inactive or
        // disabled are skipped.
        foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>()) {
            IPostIKUpdatable postIKUpdatable = behaviour as IPostIKUpdatable;
            if (postIKUpdatable != null && behaviour.isActiveAndEnabled) {
                postIKUpdatable.PostIKUpdate();
            }
        }
    }

    /// <summary>
    /// Two passes are made: the first counts active geese so the array is exactly that size, and
    /// the second fills it.
    /// </summary>
    GameObject[] GetActiveGeese() {
        int count = 0;
        foreach (Goose g in allGeese) {
            if (g.isActiveAndEnabled) count++;
        }

        GameObject[] activeGeese = new GameObject[count];

        count = 0;
        foreach (Goose g in allGeese) {
            if (g.isActiveAndEnabled) {
                activeGeese[count] = g.gameObject;
                count++;
            }
        }

        return activeGeese;
    }

    public void PlayersChanged() {
        // The honk screen shows exactly when no goose is active.
        if (GetActiveGeese().Length == 0) {
            InGameUI.SetHonkScreenShowing(true);
        } else {
            InGameUI.SetHonkScreenShowing(false);
        }
    }

    public Goose GetMostRecentActiveHonker() {
        Goose honker = null;
        foreach (Goose g in allGeese) {
            if (g.isActiveAndEnabled) {
                // The strict comparison keeps the earlier goose in allGeese order when honk times
                // tie. The result is null when no goose is active.
                if (honker == null || g.gooseHonker.timeAtLastHonk > honker.gooseHonker.timeAtLastHonk) {
                    honker = g;
                }
            }
        }

        return honker;
    }



    public void OnDestroy() {
        // Loading.UnloadGame clears this flag before it unloads scenes, so a true value here means
        // the manager was destroyed some other way.
        if (BaseManager.gameWorldActive) Debug.Log("I'm surprised gameworld is still active.");
        BaseManager.gameWorldActive = false;
        IsReady = false;
    }

    public void ActivateAllGeese() {
        // Loops up to the current preferred player count, which must not exceed the array built in
        // Start.
        for (int playerNum = 0; playerNum < BaseMultiplayerManager.instance.preferredPlayerCount; playerNum++) {
            gooseManagers[playerNum].Activate();
        }
    }
}
