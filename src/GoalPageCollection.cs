/*
 * Tracks the goal checklist pages and their pips. Each GoalPageInfo links one goal list area to
 * its checklist, its page RectTransform and its indicator pip, and places the page by setting its
 * horizontal anchors. GoalPageCollection.RefreshPages walks the pages in the order they were added
 * and gives each unlocked or sneak-peek page the next position from 1 up, hiding the rest.
 * GetActivePage then finds a page by that position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GoalPageInfo
{
    public GoalChecklist checkList;
    public GoalListArea area;
    public int pageNumber;
    public int currentPageNumber;
    public RectTransform pageTransform;
    public Transform pip;
    public static float pipSpacing = 80;
    public bool isNewlyUnlocked;

    /// <summary>
    /// A page is unlocked when its pageNumber is at most the unlocked page count; with 2 unlocked
    /// pages, page numbers 0, 1 and 2 count as unlocked.
    /// </summary>
    public bool unlocked => GoalManager.instance.numberOfUnlockedGoalPages >= pageNumber;
    /// <summary>
    /// A locked page is still shown for a sneak peek once any goal in its area has been awarded.
    /// </summary>
    public bool shouldSneakPeek => !unlocked && GoalManager.instance.NumberAwardedInArea(area) > 0;

    public GoalPageInfo(GoalChecklist checkList, GoalListArea area, int pageNumber, Transform[] pips, Transform pageTransformParent)
    {
        this.checkList = checkList;
        this.area = area;
        this.pageNumber = pageNumber;

        // pips is indexed by pageNumber, so it needs more entries than the highest page number.
        pip = pips[pageNumber];
        // The page transform is the direct child of the parent that contains the checklist. If
        // several match, the last one wins, and if none match it stays null.
        foreach (Transform t in pageTransformParent)
        {

            if (checkList.transform.IsChildOf(t))
            {
                pageTransform = t.GetComponent<RectTransform>();
            }
        }
    }

    public void SetPagePosition(int pagePositionNumber)
    {
        // Unchanged positions are skipped. Hide sets -1 so the next placement always re-shows the
        // page.
        if (currentPageNumber != pagePositionNumber)
        {
            currentPageNumber = pagePositionNumber;
            pip.gameObject.SetActive(true);
            pageTransform.gameObject.SetActive(true);

            var min = pageTransform.anchorMin;
            var max = pageTransform.anchorMax;

            // Anchors span [n, n+1] across the parent, so each position sits one parent width
            // further right. Position 2 gives anchors 2 to 3 and a pip at x = 160.
            min.x = pagePositionNumber;
            max.x = pagePositionNumber + 1;
            pageTransform.anchorMin = min;
            pageTransform.anchorMax = max;
            pip.localPosition = new Vector3(pagePositionNumber * pipSpacing, 0, 0);
        }
    }

    public void Hide()
    {
        currentPageNumber = -1;
        pip.gameObject.SetActive(false);
        pageTransform.gameObject.SetActive(false);
    }

    public void SetPipScale(bool active)
    {
        Vector3 scale = Vector3.one;
        if (active)
        {
            // The active page's pip is shown at twice its normal size.
            scale *= 2;
        }
        pip.localScale = scale;
    }

    public bool isExtra => GoalManager.AreaIsExtra(area);

    public void RefillText()
    {
        checkList.Clear();
        foreach (var g in GoalManager.instance.goals)
        {
            if (g.goalInfo.goalList == area)
            {
                // Each goal in this area rewrites its line, told whether the page is only a sneak
                // peek.
                g.RefreshChecklist(shouldSneakPeek);
            }
        }
        checkList.FinishOff();
    }
}

// every time goals are updated and awarded, you need to refresh
// to keep track of page number order
public class GoalPageCollection
{
    public int activePageCount;

    public List<GoalPageInfo> goalPageInfos;

    public GoalPageCollection()
    {
        goalPageInfos = new List<GoalPageInfo>();
    }

    public void AddPage(GoalPageInfo page)
    {
        goalPageInfos.Add(page);
    }

    public GoalPageInfo GetPageByArea(GoalListArea area)
    {
        for (int i = 0; i < goalPageInfos.Count; i++)
        {
            var p = goalPageInfos[i];
            if (p.area == area)
            {
                return p;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches the on-screen position set by RefreshPages, not pageNumber. Hidden pages hold -1,
    /// and null is returned when nothing matches.
    /// </summary>
    public GoalPageInfo GetActivePage(int currentMenuSelection)
    {
        for (int i = 0; i < goalPageInfos.Count; i++)
        {
            GoalPageInfo checkListPage = goalPageInfos[i];
            if (checkListPage.currentPageNumber == currentMenuSelection)
            {
                return checkListPage;
            }
        }

        return null;
    }

    public void RefreshPages(out int activePageCount)
    {
        // Positions start at 1, and the count ends one past the last visible page. Three visible
        // pages take positions 1, 2 and 3 and give a count of 4.
        activePageCount = 1;
        for (int i = 0; i < goalPageInfos.Count; i++)
        {
            GoalPageInfo checkListPage = goalPageInfos[i];
            if (checkListPage.unlocked || checkListPage.shouldSneakPeek)
            {
                checkListPage.SetPagePosition(activePageCount);
                activePageCount++;
            }
            else
            {
                checkListPage.Hide();
            }
        }

        this.activePageCount = activePageCount;
    }

    public void ClearNewlyUnlocked()
    {
        foreach (var p in goalPageInfos)
        {
            // Resets the newly unlocked flag on every page, including hidden ones.
            p.isNewlyUnlocked = false;
        }
    }
}
