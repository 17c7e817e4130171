/*
 * Drives the in-game goals book, a row of checklist pages (one per area plus extras) that slides
 * sideways as the selection changes. Initialize builds the page collection and the left/right menu
 * lazily, so any public entry point can be called first. OnEnable then refreshes the text and
 * pages, picks the page to show and subscribes to UI input. A change of selection on littleMenu
 * runs Refresh, which sets xAim, and Update eases xPos toward it and writes it into the page
 * strip's anchors.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Rewired;
using Rewired.Data;

public class GoalMenu : MonoBehaviour, IMenuScreen, IMenuMouseable
{
    /// <summary>
    /// Resolves through InGameUI's instance on each call, so it works only after InGameUI.Awake has
    /// set that instance.
    /// </summary>
    public static GoalMenu instance
    {
        get
        {
            return InGameUI.instance.goalMenu;
        }
    }

    public Transform normalControlsPage;
    public Transform nintendoSwitchControlsPage;

    public LittleMenu littleMenu;
    public GoalChecklist gardenList;
    public GoalChecklist shopList;
    public GoalChecklist backyardList;
    public GoalChecklist pubList;
    public GoalChecklist finaleList;
    public GoalChecklist extraList0;
    public GoalChecklist extraList1;
    public GoalChecklist extraList2;
    public GoalChecklist extraList3;

    public GoalPageCollection goalPageCollection;

    public Transform[] pips;

    public Transform pipArrowLeft;
    public Transform pipArrowRight;

    private const string paramCurrentPage = "CurrentPage";
    private const string paramShowBlips = "ShowBlips";
    private const string numberOfSaveMenus = "numberOfSaveMenus";

    public RectTransform pageTurnTransform;
    public float transitionTime;       // time in seconds for 1 page turn
    /// <summary>
    /// Page-strip position, SmoothDamp velocity and target, all in page units: 0 is the first page,
    /// 1 the next, and so on.
    /// </summary>
    float xPos;
    float xVel;
    float xAim;

    bool initialized;

    public Transform blipsCenterer;
    MeshRenderer[] blipsMeshRenderers;

    public LittleMenu leftRightMenu;
    /// <summary>
    /// Fraction of a page the strip leans toward a left/right press; it is added to xAim, but not
    /// at the first or last page.
    /// </summary>
    public float leftRightAnticipation;

    public GoalMenuFinaleLocker finaleLocker;

    // text stuff
    [Header("text tags")]
    public string toDoListDotPoint;
    public string toDoListCloseTag;
    public string extraOpeningBracketAndTag;
    public string extraClosingBracketAndTag;
    [Header("sounds")]
    [FMODUnity.EventRef]
    public string openSound;
    [FMODUnity.EventRef]
    public string closeSound;
    [FMODUnity.EventRef]
    public string swapSound;

    public LittleMenu mouseableLittleMenu
    {
        get { return leftRightMenu; }
    }

    public void Update()
    {
        // Unscaled delta time is used because SetPaused sets Time.timeScale to 0 whenever this
        // menu is open, which would freeze a scaled SmoothDamp.
        xPos = Mathf.SmoothDamp(xPos, xAim, ref xVel, transitionTime, Mathf.Infinity, Time.unscaledDeltaTime);

        float tolerance = 0.001f;
        // Snaps to the target once within 0.001 of a page, so the strip settles exactly and
        // leftover velocity does not carry into the next turn.
        if (Mathf.Abs(xPos - xAim) < tolerance)
        {
            xPos = xAim;
            xVel = 0;
        }
        UpdateTransform();
    }

    public void UpdateTransform()
    {
        // Shifts the strip one parent width per page while keeping it one parent wide: xPos 2
        // gives x anchors from -2 to -1.
        pageTurnTransform.anchorMin = new Vector2(-xPos, pageTurnTransform.anchorMin.y);
        pageTurnTransform.anchorMax = new Vector2(-xPos + 1, pageTurnTransform.anchorMax.y);
    }

    public void SetNewlyUnlocked(GoalListArea area)
    {
        goalPageCollection.GetPageByArea(area).isNewlyUnlocked = true;
    }

    public GoalChecklist GetCheckList(GoalListArea area)
    {
        // Initializes here because this can be called before OnEnable has ever run.
        if (!initialized)
        {
            Initialize();
        }

        return goalPageCollection.GetPageByArea(area).checkList;
    }

    /// <summary>
    /// Returns the fixed number given in Initialize, or 0 when the area has no page.
    /// </summary>
    public static int GetPage(GoalListArea area)
    {
        GoalPageInfo pageInfo = instance.goalPageCollection.GetPageByArea(area);
        if (pageInfo == null)
        {
            return 0;
        }
        return pageInfo.pageNumber;
    }

    /// <summary>
    /// Unlike GetPage, reads currentPageNumber, which is the value Refresh compares with
    /// littleMenu's selection; returns 0 when the area has no page.
    /// </summary>
    public static int GetCurrentPageNumber(GoalListArea area)
    {
        GoalPageInfo pageInfo = instance.goalPageCollection.GetPageByArea(area);
        if (pageInfo == null)
        {
            return 0;
        }
        return pageInfo.currentPageNumber;
    }

    /// <summary>
    /// Placeholder command added by ProvideEnoughMenuCommands so that littleMenu has one entry per
    /// page; selecting it does nothing.
    /// </summary>
    void Dummy()
    {

    }

    void OnEnable()
    {
        if (!initialized)
        {
            Initialize();
        }

        AudioManager.TriggerOneShotEvent(openSound);

        RefreshText();

        int pageCount;
        goalPageCollection.RefreshPages(out pageCount);

        CenterPips();

        ProvideEnoughMenuCommands(pageCount);

        // A page shown last time that is an extra page stays in view; otherwise the menu jumps to
        // the most recent area, unless the finale lock forces the finale page.
        GoalPageInfo activePage = goalPageCollection.GetActivePage(littleMenu.currentSelection);

        if (finaleLocker.isLockedToFinale)
        {
            SetToPageForArea(GoalListArea.Finale);
        }
        else if (activePage == null || !activePage.isExtra)
        {
            SetToPageForArea(AreaTracker.mostRecentArea);
        }

        SwitchEventManager.TriggerEvent("goalsMenuOpen");

        UIInputManager.Subscribe(this);
        InGameUI.instance.goalMenuAnimator.SetTrigger(paramShowBlips);

        // Read after the page has been chosen, so a newly unlocked page starts one page to the
        // left of its target and slides in; ClearNewlyUnlocked makes this happen only on the first
        // open after the unlock.
        GoalPageInfo currentPageInfo = goalPageCollection.GetActivePage(littleMenu.currentSelection);
        if (currentPageInfo != null && currentPageInfo.isNewlyUnlocked)
        {
            xPos = xAim - 1;
        }
        else
        {
            xPos = xAim;
        }
        goalPageCollection.ClearNewlyUnlocked();
        UpdateTransform();
    }

    public void SetToPageForArea(GoalListArea area)
    {
        int pageCount;
        goalPageCollection.RefreshPages(out pageCount);

        // Passes true as the doTransition flag only while the menu is not active and enabled.
        bool doTransition = !isActiveAndEnabled;

        littleMenu.SetCurrentSelection(GetCurrentPageNumber(area), doTransition);
    }

    void Initialize()
    {
        // Plain assignment replaces any earlier onSelectionChange handler, while the left/right
        // menu below adds its handler with +=.
        littleMenu.onSelectionChange = Refresh;

        goalPageCollection = new GoalPageCollection();

        // Pages are added in a fixed order with page numbers 1 to 9, and every page shares the pip
        // array and the page-turn transform.
        goalPageCollection.AddPage(new GoalPageInfo(gardenList, GoalListArea.Garden, 1, pips, pageTurnTransform));
        goalPageCollection.AddPage(new GoalPageInfo(shopList, GoalListArea.Shops, 2, pips, pageTurnTransform));
        goalPageCollection.AddPage(new GoalPageInfo(backyardList, GoalListArea.Backyards, 3, pips, pageTurnTransform));
        goalPageCollection.AddPage(new GoalPageInfo(pubList, GoalListArea.Pub, 4, pips, pageTurnTransform));
        goalPageCollection.AddPage(new GoalPageInfo(finaleList, GoalListArea.Finale, 5, pips, pageTurnTransform));
        goalPageCollection.AddPage(new GoalPageInfo(extraList0, GoalListArea.Extra0, 6, pips, pageTurnTransform));
        goalPageCollection.AddPage(new GoalPageInfo(extraList1, GoalListArea.Extra1, 7, pips, pageTurnTransform));
        goalPageCollection.AddPage(new GoalPageInfo(extraList2, GoalListArea.Extra2, 8, pips, pageTurnTransform));
        goalPageCollection.AddPage(new GoalPageInfo(extraList3, GoalListArea.Extra3, 9, pips, pageTurnTransform));

        initialized = true;

        // left right blips
        leftRightMenu = new LittleMenu();
        leftRightMenu.menuCommands.Add(Left);
        leftRightMenu.menuCommands.Add(Right);
        leftRightMenu.onSelectionChange += OnLeftRightMenuRefresh;

        finaleLocker.Initialize();
    }

    void ProvideEnoughMenuCommands(int pageCount)
    {
        int pagesNeeded = pageCount;
        if (pagesNeeded > instance.littleMenu.menuCommands.Count)        //if we don't have enough pages for each list, add enough
        {
            // With 6 pages and 4 commands, the loop appends 2 Dummy entries; surplus commands stay
            // in place if the page count later falls.
            for (int i = instance.littleMenu.menuCommands.Count; i < pagesNeeded; i++)
            {
                instance.littleMenu.menuCommands.Add(instance.Dummy);
            }
        }
    }

    void CenterPips()
    {
        // The first pip sits at the origin, the left arrow one pip spacing before it and the right
        // arrow after the last active page: with 5 active pages it lands at 5 spacings.
        pips[0].localPosition = Vector3.zero;

        if (pipArrowLeft)
        {
            pipArrowLeft.localPosition = new Vector3(-GoalPageInfo.pipSpacing, 0, 0);
        }

        if (pipArrowRight)
        {
            pipArrowRight.localPosition = new Vector3(GoalPageInfo.pipSpacing * (goalPageCollection.activePageCount), 0, 0);
        }

        // Cached on the first call and including inactive children, so pips switched on later
        // still count, because CenterTransform filters by activeSelf each time.
        if (instance.blipsMeshRenderers == null)
        {
            instance.blipsMeshRenderers = instance.blipsCenterer.GetComponentsInChildren<MeshRenderer>(true);
        }
        CenterTransform(instance.blipsCenterer, instance.blipsMeshRenderers);
    }

    public static void CenterTransform(Transform transform, MeshRenderer[] renderers)
    {
        bool hasBounds = false;
        // Resetting first keeps the measured bounds independent of any earlier centring offset.
        transform.localPosition = Vector3.zero;
        Bounds bounds = new Bounds();

        foreach (MeshRenderer meshRenderer in renderers)
        {
            if (meshRenderer.gameObject.activeSelf)
            {
                // The first active renderer seeds the bounds, since a default Bounds would also
                // include the world origin.
                if (!hasBounds)
                {
                    bounds = meshRenderer.bounds;
                    hasBounds = true;
                }

                bounds.Encapsulate(meshRenderer.bounds);
            }
        }

        transform.localPosition = -transform.InverseTransformPoint(bounds.center);
    }

    void Refresh()
    {
        int pageCount;
        goalPageCollection.RefreshPages(out pageCount);

        // The target is the selection itself with no anticipation, so a real page change cancels
        // any lean from the left/right menu.
        xAim = littleMenu.currentSelection;

        // make tutorial pip bigger
        if (littleMenu.currentSelection == 0)
        {
            pips[0].localScale = Vector3.one * 2;
        }
        else
        {
            pips[0].localScale = Vector3.one;
        }

        foreach (GoalPageInfo pageInfo in goalPageCollection.goalPageInfos)
        {
            pageInfo.SetPipScale(pageInfo.currentPageNumber == littleMenu.currentSelection);
        }
    }

    public void RefreshText()
    {
        if (!initialized)
        {
            Initialize();
        }

        foreach (GoalPageInfo pageInfo in goalPageCollection.goalPageInfos)
        {
            pageInfo.RefillText();
        }
    }

    public void OnLeftRightMenuRefresh()
    {
        // Example: on page 2 with leftRightAnticipation 0.1, choosing right gives xAim 2.1; on
        // page 0, choosing left leaves xAim at 0 because no page comes before it.
        float anticipation = 0;

        if (leftRightMenu.currentSelection == 0)
        {
            if (littleMenu.currentSelection != 0)
            {
                anticipation = -leftRightAnticipation;
            }
        }
        else if (leftRightMenu.currentSelection == 1)
        {
            if (littleMenu.currentSelection != littleMenu.menuCommands.Count - 1)
            {
                anticipation = leftRightAnticipation;
            }
        }

        xAim = littleMenu.currentSelection + anticipation;
    }

    #region button functions
    public void Left()
    {
        littleMenu.Previous();
        InGameUI.instance.goalMenuAnimator.SetTrigger(paramShowBlips);
    }

    public void Right()
    {
        littleMenu.Next();
        InGameUI.instance.goalMenuAnimator.SetTrigger(paramShowBlips);
    }

    /// <summary>
    /// Up, Down and Accept do nothing on this screen but are kept for the menu-screen interface.
    /// </summary>
    public void Up()
    {
    }

    public void Down()
    {
    }

    public void Accept()
    {
    }

    /// <summary>
    /// Back, Esc and Goals all close the menu, which also unpauses the game through
    /// SetGoalsMenuOpen.
    /// </summary>
    public void Back()
    {
        InGameUI.SetGoalsMenuOpen(false);
    }

    public void Tertiary()
    {
        // Only in multiplayer and on the controls page (selection 0): toggles which Rewired player
        // drives the menu, sending player 0 to 1 and any other id to 0, then redraws the
        // controller diagrams.
        if (BaseMultiplayerManager.isMultiplayer)
        {
            // only swap controls if we're on the control diagram page
            if (littleMenu.currentSelection == 0)
            {
                int newPlayer;
                if (UIInputManager.currentMenuPlayer.id == 0)
                {
                    newPlayer = 1;
                }
                else
                {
                    newPlayer = 0;
                }

                AudioManager.TriggerOneShotEvent(swapSound);
                UIInputManager.currentMenuPlayer = ReInput.players.GetPlayer(newPlayer);

                ControllerSorter.RefreshDiagrams();
            }
        }
    }

    public void Pause()
    {
        InGameUI.instance.Pause();
    }

    public void Esc()
    {
        InGameUI.SetGoalsMenuOpen(false);
    }

    public void Goals()
    {
        InGameUI.SetGoalsMenuOpen(false);
    }

    #endregion

    public void OnDisable()
    {
        UIInputManager.Unsubscribe(this);
        AudioManager.TriggerOneShotEvent(closeSound);
    }
}
