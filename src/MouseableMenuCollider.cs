using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class MouseableMenuCollider : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    public MonoBehaviour menu;
    public IMenuMouseable menuMouseable;
    public int selection;

    /// <summary>
    /// Extra menus sharing this collider; only the one that is active and enabled gets the click.
    /// </summary>
    [Header("sorry about this double up")]
    public List<MonoBehaviour> menus;
    [HideInInspector]
    public List<IMenuMouseable> menuMouseables;

    // delay is time in seconds
    private float repeatClickRate = 0.3f; // ~ 3 per second
    private float repeatClickDelay = 1f; // 1 second

    [SerializeField] private bool repeatClick;
    public bool RepeatClick { get { return repeatClick; } set { repeatClick = value; } }

    float nextRepeatTime;
    bool doRepeat;
    
    [Header("Debug")]
    public bool logVerbose;

    public void Awake()
    {
        // If the assigned behaviour is not the interface itself, the interface is looked up on its
        // GameObject and the field is reassigned to it.
        menuMouseable = menu as IMenuMouseable;
        if (menuMouseable == null)
        {
            menuMouseable = menu.GetComponent<IMenuMouseable>();
            menu = menuMouseable as MonoBehaviour;
        }
        
        menuMouseables = new List<IMenuMouseable>();
        foreach (var item in menus)
        {
            // A menu that does not implement the interface becomes a null entry, and selecting
            // through it would throw.
            menuMouseables.Add(item as IMenuMouseable);
        }
    }

    private void Start()
    {
        if (ControllerManager.IsInitialized)
        {
            GetRepeatValues();
        }
        else
        {
            // Repeat timings come from the controller settings once they exist; until then the
            // defaults apply.
            ControllerManager.ControllerManagerInitialisedEvent += GetRepeatValues;
        }
    }

    void GetRepeatValues()
    {
        repeatClickDelay = ControllerManager.UIBehaviour.buttonRepeatDelay;
        // The rate is presses per second, so the interval is its inverse; for example 3 gives
        // 0.333 s.
        repeatClickRate = 1 / ControllerManager.UIBehaviour.buttonRepeatRate;
    }
    
    public void Update()
    {
        // Real time keeps repeats going while the game's time scale is paused.
        if (doRepeat && Time.realtimeSinceStartup > nextRepeatTime)
        {
            nextRepeatTime = Time.realtimeSinceStartup + repeatClickRate;
            ClickAction();
        }
    }

    public void OnPointerClick(PointerEventData data)
    {
        // With repeat on, the press is already handled on pointer down, so clicking here would
        // fire twice.
        if (repeatClick)
        {
            // repeat click is being handled elsewhere 
        }
        else
        {
            ClickAction();
        }
    }

    private void ClickAction()
    {
        if (logVerbose && this != null) Debug.Log(this + " click");

        if (BaseManager.cursorIsStale == true)
        {
            // don't register hover over if the mouse is actually 'stale'
            return;
        }

        if (menu.isActiveAndEnabled)
        {
            // if we're actively on this menu page
            menuMouseable.mouseableLittleMenu.Select();
        } 
        else
        {
            // iterate the other menus for an active one
            for (int i = 0; i < menus.Count; i++)
            {
                if (menus[i].isActiveAndEnabled)
                {
                    menuMouseables[i].mouseableLittleMenu.Select();
                    break;
                }
            }
        }
    }

    public void OnPointerEnter(PointerEventData data)
    {
        if (logVerbose && this != null) Debug.Log(this + " mouse enter");

        if (BaseManager.cursorIsStale == true)
        {
            // don't register hover over if the mouse is actually 'stale'
            return;
        }

        // Hover selects this option in the primary menu and also in every active extra menu.
        if (menu.isActiveAndEnabled)
        {
            // if we're actively on this menu page
            menuMouseable.mouseableLittleMenu.SetCurrentSelection(selection);
        } 

        for (int i = 0; i < menus.Count; i++)
        {
            if (menus[i].isActiveAndEnabled)
            {
                menuMouseables[i].mouseableLittleMenu.SetCurrentSelection(selection);
            }
        }
    }

    public void OnPointerExit(PointerEventData data)
    {
        // Repeating stops on exit even when the cursor is stale.
        doRepeat = false;

        if (logVerbose && this != null) Debug.Log(this + " mouse exit");

        if (BaseManager.cursorIsStale == true)
        {
            // don't register hover over if the mouse is actually 'stale'
            return;
        }
        
        // Exiting clears the selection silently, so the next key or pad press wakes the menu at
        // option 0.
        if (menu.isActiveAndEnabled && !BaseManager.cursorIsStale)
        {
            // if we're not stale - and are exiting a mouseable collider, then the mouse should clear the selection
            menuMouseable.mouseableLittleMenu.SetCurrentSelection(LittleMenu.UNSET, true);
        }

        for (int i = 0; i < menus.Count; i++)
        {
            if (menus[i].isActiveAndEnabled)
            {
                // if we're not stale - and are exiting a mouseable collider, then the mouse should clear the selection
                menuMouseables[i].mouseableLittleMenu.SetCurrentSelection(LittleMenu.UNSET, true);
            }
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        if (BaseManager.cursorIsStale == true)
        {
            return;
        }
        if (repeatClick)
        {
            // The first action fires at once, then repeats begin after the longer initial delay.
            nextRepeatTime = Time.realtimeSinceStartup + repeatClickDelay;
            doRepeat = true;
            ClickAction();
        }
    }

    public void OnPointerUp(PointerEventData data)
    {
        doRepeat = false;
    }
}
