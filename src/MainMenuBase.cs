/*
 * Runs the main menu scene as a singleton that holds every menu screen, drives the shared
 * UIWorldAnimator with triggers and owns menu-wide state: shadow quality, menu music and whether
 * the splash has played. Screens report themselves through SetCurrentScreen, which sets one
 * animator trigger and resets the other two. Enabling the object starts music, overrides shadows
 * and activates either the splash screen or the main menu. Disabling it restores shadows and stops
 * the music. CloseMainMenu and OpenMainMenu toggle the whole object, so those hooks run on every
 * close and open, and the credits menu calls back through events wired in Awake.
 */
using Rewired;
using UnityEngine;

/// <summary>
/// Class for navigation of the menu
/// </summary>
public class MainMenuBase : MonoBehaviour
{
    private static MainMenuBase _instance;
    /// <summary>
    /// Resolves lazily: first the cached field (set in Awake), then the reference held by
    /// BaseManager, then a scene search; each fallback runs only while the earlier step gave null.
    /// </summary>
    public static MainMenuBase instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = BaseManager.instance.mainMenuBase;
            }

            if (_instance == null)
            {
                _instance = FindObjectOfType<MainMenuBase>();
            }

            return _instance;
        }
    }
    private const string paramGoToMainMenu = "GoToMainMenu";
    private const string paramGoToCreditsMenu = "GoToCredits";
    private const string paramGoToSaveMenu = "GoToSaveMenu";
    private const string paramGoToOptions = "GoToOptionsMenu";
    private const string paramLeaveCreditsBackwards = "LeaveCreditsBackwards";
    public IMenuScreen currentScreen;

    /// <summary>
    /// Does nothing when the screen is already current, so a caller that reports every frame
    /// (SaveMenu.Update) fires the trigger only once per change. The save menu maps to
    /// GoToSaveMenu, the options menu to GoToOptionsMenu and every other screen to GoToMainMenu.
    /// The other two triggers are reset because an Animator trigger stays set until a transition
    /// consumes it, and a leftover one would fire a stale transition later.
    /// </summary>
    public static void SetCurrentScreen(IMenuScreen screen)
    {
        if (screen != instance.currentScreen)
        {
            instance.currentScreen = screen;

            if (screen == (IMenuScreen)instance.saveMenu)
            {
                instance.UIWorldAnimator.ResetTrigger(paramGoToMainMenu);
                instance.UIWorldAnimator.SetTrigger(paramGoToSaveMenu);
                instance.UIWorldAnimator.ResetTrigger(paramGoToOptions);
                return;
            }
            if (screen == (IMenuScreen)instance.optionsMenu)
            {
                instance.UIWorldAnimator.SetTrigger(paramGoToOptions);
                instance.UIWorldAnimator.ResetTrigger(paramGoToSaveMenu);
                instance.UIWorldAnimator.ResetTrigger(paramGoToMainMenu);
                return;
            }
            instance.UIWorldAnimator.SetTrigger(paramGoToMainMenu);
            instance.UIWorldAnimator.ResetTrigger(paramGoToSaveMenu);
            instance.UIWorldAnimator.ResetTrigger(paramGoToOptions);
        }
    }
    public Animator UIWorldAnimator;
    [Header("Menu Screens")]
    public MainMenu mainMenu;
    public SaveMenu saveMenu;
    public EraseSelectMenu eraseSelectMenu;
    public EraseConfirmMenu eraseConfirmMenu;
    public SettingsMenu optionsMenu;
    public QuitConfirmMenu quitConfirmMenu;
    public PlayerNumberMenu playerNumberMenu;
    public ReadyMenu readyMenu;
    public CreditsMenu creditsMenu;
    public SplashScreenMenu splashScreenMenu;

    private float originalShadowNear;
    private float originalShadowDistance;
    /// <summary>
    /// Stores the current quality values before overriding them so SetToOriginalShadows can put
    /// them back; the menu uses a zero near-plane offset and a 10-unit shadow distance.
    /// </summary>
    private void SetToUIShadows()
    {
        originalShadowNear = QualitySettings.shadowNearPlaneOffset;
        originalShadowDistance = QualitySettings.shadowDistance;

        QualitySettings.shadowNearPlaneOffset = 0.0f;
        QualitySettings.shadowDistance = 10.0f;
    }
    private void SetToOriginalShadows()
    {
        QualitySettings.shadowNearPlaneOffset = originalShadowNear;
        QualitySettings.shadowDistance = originalShadowDistance;
    }

    [Header("music")]
    [FMODUnity.EventRef]
    public string menuMusicEvent;
    FMOD.Studio.EventInstance eventInstance;
    [HideInInspector]
    public bool splashScreenHasPlayed;
    /// <summary>
    /// Runs on every activation of the object, including through OpenMainMenu. The splash screen
    /// shows only while the flag is false; after that the main menu is activated directly.
    /// </summary>
    private void OnEnable()
    {
        MusicMachine.instance.musicDecider.SetToMainMenu();
        RichPresenceManager.SetPresenceToMenu();

        PS4LightBar.SetColorAll(LightBarColor.LightBarWhite);

        instance.currentScreen = instance.mainMenu;
        if (splashScreenHasPlayed)
        {
            instance.mainMenu.Activate();
        }
        else
        {
            instance.splashScreenMenu.Activate();
            splashScreenHasPlayed = true;
        }

        SetToUIShadows();
        BaseManager.SetIsInMenu(true);

        // Music starts only when an event is assigned; OnDisable ends whatever instance was stored
        // here.
        if (!string.IsNullOrEmpty(menuMusicEvent))
        {
            eventInstance = AudioManager.BeginEvent(menuMusicEvent, instance.transform, true);
        }
    }
    private void OnDisable()
    {
        SetToOriginalShadows();
        AudioManager.EndEvent(eventInstance);
    }
    /// <summary>
    /// The reset comes first so that a pending GoToMainMenu trigger cannot pull the animator back
    /// out of the credits transition.
    /// </summary>
    public void TransitionToCredits()
    {
        instance.UIWorldAnimator.ResetTrigger(paramGoToMainMenu);
        instance.UIWorldAnimator.SetTrigger(paramGoToCreditsMenu);
    }

    public void BeginCreditsScroll()
    {
        creditsMenu.gameObject.SetActive(true);
    }
    public void CreditsIsOver()
    {
        instance.UIWorldAnimator.SetTrigger(paramGoToMainMenu);
        mainMenu.Activate();
    }
    public void SplashScreenIsOver()
    {
        splashScreenMenu.enabled = false;
        mainMenu.Activate();
    }
    public void LeaveCreditsBackwards()
    {
        instance.UIWorldAnimator.SetTrigger(paramLeaveCreditsBackwards);
        mainMenu.Activate();
    }
    /// <summary>
    /// Disables only the splash component, which unsubscribes it from UI input so Hurry can no
    /// longer run, and does not activate the main menu.
    /// </summary>
    public void SplashScreenPointOfNoReturn()
    {
        splashScreenMenu.enabled = false;
    }
    /// <summary>
    /// Caches the instance before any lookup and subscribes to both credits end events.
    /// CreditsIsOver and LeaveCreditsBackwards both return to the main menu and differ only in the
    /// trigger they set.
    /// </summary>
    void Awake()
    {
        _instance = this;

        creditsMenu.onCreditsOver += CreditsIsOver;
        creditsMenu.onCreditsOverBackwards += LeaveCreditsBackwards;
    }

    /// <summary>
    /// Deactivating the object runs OnDisable, which restores shadows and ends the menu music,
    /// before the game leaves menu mode.
    /// </summary>
    public static void CloseMainMenu()
    {
        instance.gameObject.SetActive(false);
        BaseManager.SetIsInMenu(false);
        MusicMachine.instance.musicDecider.SetToGameMusic();
    }

    /// <summary>
    /// The flag is set before SetActive because OnEnable reads it to choose between the splash
    /// screen and the main menu.
    /// </summary>
    public static void OpenMainMenu()
    {
        instance.splashScreenHasPlayed = true;
        instance.gameObject.SetActive(true);
        BaseManager.SetIsInMenu(true);
    }

    public void EnableMainMenuComponent()
    {
        mainMenu.enabled = true;
    }
}
