/*
 * A scene-wide singleton MonoBehaviour that holds shared settings, prefabs and subsystem
 * references. At start it sets up input, Steam and controller sorting, and it also manages cursor
 * visibility and menu mode. Awake registers the instance and initializes the multiplayer manager.
 * Start then fetches the Rewired players, which Update polls every frame. The cursor is shown on
 * mouse movement or the MouseMove action, and hidden again after two seconds of stillness outside
 * menus. SetIsInMenu switches the UI camera, controller mode and cursor texture together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
public class BaseManager : MonoBehaviour
{
    private static BaseManager _instance;
    public GameSettings gameSettings;
    public FolkMap folkMap;

    [Serializable]
    public struct ManagerPrefabs
    {
        public GameObject dripperPrefab;
        public GameObject basicSoundPrefab;
        public GameObject genericHumanPrefab;
    }
    public ManagerPrefabs prefabs;

    public BaseMultiplayerManager baseMultiplayerManager;

    [HideInInspector]
    public SaveManager saveManager;
    public GameObject idealStudioPrefab;
    [HideInInspector]
    public ControllerText controllerText;
    [HideInInspector]
    public TransitionController transitionController;

    public MainMenuBase mainMenuBase;

    [Header("Mouse")]
    public Texture2D cursor;

    public Vector2 hotSpot;
    public Texture2D cursorArrow;
    public Vector2 arrowHotSpot;
    private Vector3 storedMousePosition;
    private float timeAtLastMouseMovement;

    public IList<Rewired.Player> players;
    public FMODUnity.StudioListener fmodListener;
    [HideInInspector]
    public UICameraManager uICameraManager;

    private const string exhibitionModeArg = "-exhibitionMode";

    public bool isInMenu;
    public bool logVerbose;
    public static bool gameWorldActive;

    /// <summary>
    /// Falls back to a scene search if accessed before Awake has run; if none is found it logs an
    /// error and returns null.
    /// </summary>
    public static BaseManager instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<BaseManager>();

            if (_instance == null)
                Debug.LogError("Need to add an instance to scene.");

            return _instance;
        }
    }

    /// <summary>
    /// Uses unscaled time so the two-second timeout still counts while the game's time scale is
    /// zero.
    /// </summary>
    public static bool cursorIsStale
    {
        get
        {
            return (Time.unscaledTime > instance.timeAtLastMouseMovement + 2.0f);
        }
    }

    private void Awake()
    {
        // Assigned before anything else so that calls made during initialization resolve to this
        // object without a scene search.
        _instance = this;

        baseMultiplayerManager.Inititialize();
    }

    public void Start()
    {
        Physics.reuseCollisionCallbacks = true;

        Cursor.visible = false;
        UpdateCursor();

        if (gameSettings.legacySoundsStartMuted)
            AudioListener.volume = 0;

        players = ReInput.players.GetPlayers(false);

        // Any command-line argument exactly matching the exhibition flag turns on exhibition mode;
        // other arguments are ignored.
        foreach (string arg in Environment.GetCommandLineArgs())
        {
            if (arg == exhibitionModeArg)
                GameSettings.currentSettings.isInExhibitionMode = true;
        }

        SteamManager.Initialize();
        ControllerSorter.Initialize();
    }

    public void Update()
    {
        Vector3 newPosition = Input.mousePosition;
        bool anyMouseButtonPressed = false;
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].GetButton(RewiredConsts.Action.MouseMove))
                anyMouseButtonPressed = true;
        }
        // Either a moved mouse or any player holding MouseMove counts as activity and resets the
        // stale timer.
        if (newPosition != storedMousePosition | anyMouseButtonPressed)
        {
            storedMousePosition = newPosition;
            Cursor.visible = true;
            timeAtLastMouseMovement = Time.unscaledTime;
        }
        else
        {
            // In menus the cursor stays visible even when stale.
            if (cursorIsStale && !isInMenu)
                Cursor.visible = false;
        }
    }

    /// <summary>
    /// Spawns the sound prefab as a child at the parent's position and rotation; the prefab must
    /// carry a SoundHit component.
    /// </summary>
    public AudioSource RequestAudioSource(GameObject parent, bool permanent)
    {
        SoundHit newSound = Instantiate(prefabs.basicSoundPrefab, parent.transform.position, parent.transform.rotation, parent.transform).GetComponent<SoundHit>();
        newSound.permanent = permanent;
        return newSound.audioS;
    }

    /// <summary>
    /// moves the fmod listener to be a child of the specified parent
    /// </summary>
    public static void SetListenerParent(Transform parent)
    {
        // The local position and rotation are zeroed, so the listener hears from exactly the
        // parent's pose.
        Transform fmodTransform = instance.fmodListener.transform;
        fmodTransform.parent = parent;
        fmodTransform.localPosition = Vector3.zero;
        fmodTransform.localEulerAngles = Vector3.zero;
        Debug.Log("moved fmod listener to be a child of: " + parent, fmodTransform);
    }

    public static void SetIsInMenu(bool value)
    {
        // Does nothing when the mode is unchanged, so repeated calls don't re-clear the stick or
        // reset controller mode.
        if (instance.isInMenu != value)
        {
            if (instance.logVerbose)
                Debug.Log("setting menu mode to: " + value);
            UICameraManager.SetToMenuMode(value);
            if (value)
            {
                UIInputManager.DemandStickIsCleared();
                ControllerManager.SetModeUI();
            }
            else
            {
                ControllerManager.SetModeGameplay();
            }

            // Set before UpdateCursor, because that method reads isInMenu to pick the arrow or
            // gameplay cursor.
            instance.isInMenu = value;
            instance.UpdateCursor();
        }
    }

    public void UpdateCursor()
    {
        if (isInMenu)
            Cursor.SetCursor(cursorArrow, arrowHotSpot, CursorMode.Auto);
        else
            Cursor.SetCursor(cursor, hotSpot, CursorMode.Auto);
    }

    public void OnDestroy()
    {
        SteamManager.Close();
    }
}
