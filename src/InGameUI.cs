/*
 * Holds the static entry points that open and close the pause and goals menus, keeping at most one
 * of them open and pausing or resuming the game to match. Pausing stops time, blurs the camera,
 * hides the overlay, marks the game as in a menu and pauses the FMOD buses in pausableBuses;
 * unpausing reverses each step. Its own input handlers open the menus only after SetGooseActive
 * has been called.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using FMODUnity;

public class InGameUI : MonoBehaviour, IMenuScreen
{
    public static InGameUI instance;
    /// <summary>
    /// FMOD bus paths that PauseGameSounds pauses and resumes together.
    /// </summary>
    public static string[] pausableBuses =
    {
        "bus:/sfx",
        "bus:/music"
    };

    public PauseMenu pauseMenu;
    public WaitMenu resetWaitMenu;
    public WaitMenu quitWaitMenu;
    public Transform settingsMenuParent;
    SettingsMenu settingsMenu_;
    public SettingsMenu settingsMenu
    {
        // A destroyed cached component compares as null in Unity, so the lookup runs again in that
        // case.
        get
        {
            // save a slow GetComponent call if we can
            if (settingsMenu_)
            {
                return settingsMenu_;
            }

            settingsMenu_ = settingsMenuParent.GetComponentInChildren<SettingsMenu>();
            return settingsMenu_;
        }
    }
    public GoalMenu goalMenu;

    public Animator pauseMenuAnimator;
    public Animator goalMenuAnimator;
    public Animator overlayAnimator;

    public Transform overlayToggler;


    bool gooseActive=false;

    const string paramShowHonkScreen = "ShowTitle";

    public FinaleCreditsSequence finaleCreditsSequence;
    public bool finaleCreditsArePlaying
    {
        get
        {
            return finaleCreditsSequence.sequenceIsPlaying;
        }
    }

    [EventRef]
    [SerializeField]
    string openMenuSound;

    void Awake()
    {
        instance = this;

        // Copies the camera from the main menu's canvas, so MainMenuBase.instance must exist
        // before this Awake runs.
        GetComponent<Canvas>().worldCamera = MainMenuBase.instance.GetComponentInParent<Canvas>().worldCamera;
    }
    public static void SetGooseActive()
    {
        instance.gooseActive = true;
    }

    public static void SetPauseMenuOpen(bool open)
    {
        if (open)
        {
            SetGoalsMenuOpen(false);
            instance.pauseMenu.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            instance.pauseMenu.transform.parent.gameObject.SetActive(false);
        }

        SetPaused(open);
    }

    /// <summary>
    /// Opening the goals menu first closes the pause menu, which calls SetPaused(false); the
    /// SetPaused(true) that follows wins because it runs last.
    /// </summary>
    public static void SetGoalsMenuOpen(bool setToOpen)
    {
        if (setToOpen)
        {
            SetPauseMenuOpen(false);
        }

        instance.goalMenu.gameObject.SetActive(setToOpen);
        SetPaused(setToOpen);
    }

    public static void SetHonkScreenShowing(bool shown)
    {
        instance.overlayAnimator.SetBool(paramShowHonkScreen, shown);
    }

    public static void SetPaused(bool paused)
    {
        // Disabling this component also runs OnDisable, which unsubscribes it from UI input, so
        // its Pause and Goals handlers stay silent while a menu is open; enabling it subscribes it
        // again.
        if (paused)
        {
            instance.enabled = false; // disable left bumper input
            CameraManager.SetBlurred(true);
            Time.timeScale = 0;

            instance.overlayToggler.gameObject.SetActive(false);

            BaseManager.SetIsInMenu(true);

            PostProcessingManager.Refresh();
        }
        else
        {
            instance.enabled = true; // enable left bumper input
            CameraManager.SetBlurred(false);
            Time.timeScale = 1;

            instance.overlayToggler.gameObject.SetActive(true);

            BaseManager.SetIsInMenu(false);

            PostProcessingManager.Refresh();
        }

        PauseGameSounds(paused);
    }

    void OnEnable()
    {
        UIInputManager.Subscribe(this);
    }

    void OnDisable()
    {
        UIInputManager.Unsubscribe(this);
    }

    #region button functions
    public void Left()
    {
    }

    public void Right()
    {
    }

    public void Up()
    {
    }

    public void Down()
    {
    }

    public void Accept()
    {
    }

    public void Back()
    {
    }

    public void Tertiary()
    {
    }

    public void Pause()
    {
        ProcessPauseAction();
    }

    public void Goals()
    {
        // Ignored until SetGooseActive has run; the player who pressed goals becomes the menu's
        // input player.
        if (!gooseActive)
        {
            return;
        }
        UIInputManager.SetUIPlayerBasedOnAction(RewiredConsts.Action.goals);
        SetGoalsMenuOpen(true);
    }

    public void Esc()
    {
        ProcessPauseAction(true);
    }

    #endregion

    public void ProcessPauseAction(bool fromEscButton = false)
    {
        // check if this object is still existing, because objects that are about to be destroyed will still recieve events
        if (this == null)
        {
            Debug.LogWarning(this + " is still getting events event though it should have been destroyed");
            return;
        }

        if (!gooseActive)
        {
            return;
        }

        // Esc and pause are separate actions, so the matching one is used to pick which player
        // controls the opened menu.
        if (fromEscButton)
        {
            UIInputManager.SetUIPlayerBasedOnAction(RewiredConsts.Action.Esc);
        }
        else
        {
            UIInputManager.SetUIPlayerBasedOnAction(RewiredConsts.Action.pause);
        }

        // SetPauseMenuOpen activates the menu object and pauses the game; Activate then re-enables
        // the pause menu's own input and plays its animation.
        SetPauseMenuOpen(true);
        pauseMenu.Activate();

        AudioManager.TriggerOneShotEvent(openMenuSound);

    }

    public static void PauseGameSounds(bool paused)
    {
        foreach (string s in pausableBuses)
        {
            RuntimeManager.GetBus(s).setPaused(paused);
        }
    }
}
