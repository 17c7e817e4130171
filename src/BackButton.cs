/*
 * Wires a back action into a LittleMenu. Start registers Back as a menu command, refreshes
 * highlights and clears the selection. Back invokes the inspector-assigned backEvent, and each
 * later enable clears the selection again.
 */
using UnityEngine;
using UnityEngine.Events;


public class BackButton : MonoBehaviour, IMenuMouseable
{
    [SerializeField] public UnityEvent backEvent;
    [SerializeField] private LittleMenu littleMenu;
    public LittleMenu mouseableLittleMenu { get { return littleMenu; } }
    [SerializeField] public bool logVerbose;

    GameObject game;
    bool initialized = false;

    // Use this for initialization
    void Start()
    {
        game = this.gameObject;
        littleMenu.menuCommands.Add(Back);
        littleMenu.UpdateHighlights();
        littleMenu.currentSelection = LittleMenu.UNSET;
        initialized = true;
    }

    void Back()
    {
        if (logVerbose) Debug.Log(this + " has been clicked on");
        backEvent.Invoke();
    }

    void OnEnable()
    {
        // The initialized check skips the first OnEnable, which Unity runs before Start, so the
        // selection is only reset once Start has set up the menu.
        if (initialized) littleMenu.SetCurrentSelection(LittleMenu.UNSET, false);
    }
}
