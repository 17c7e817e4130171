/*
 * Holds the selection state of a small menu. The index currentSelection points into the parallel
 * lists of commands, highlight objects, enabled flags, sub-commands and per-option sounds. Next
 * and Previous move the selection through ChangeSelection, which wraps or clamps and skips
 * disabled options. Select runs the chosen command. A selection below zero means the menu is
 * stale, and the first input after that only wakes the menu at option 0. Every real change goes
 * through SetCurrentSelection, which plays the sound, refreshes the highlights and fires the
 * onSelectionChange callback.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LittleMenu
{
    /// <summary>
    /// Marks "no selection". PlayUISound, SubNext and SubPrevious all treat it as nothing to act
    /// on.
    /// </summary>
    public const int UNSET = -1;

    /// <summary>
    /// The Count of menuCommands defines the number of options. Wrapping, clamping and the length
    /// checks on highlights and enabled flags all rely on it.
    /// </summary>
    public List<MenuCommand> menuCommands;
    public List<MenuCommand> subPreviouses;
    public List<MenuCommand> subNexts;
    public MenuCommand onSelectionChange;
    public List<GameObject> highlightElements;
    /// <summary>
    /// These flags are only consulted when their count equals menuCommands.Count. Otherwise every
    /// option counts as enabled.
    /// </summary>
    public List<bool> optionsEnabledState;
    public bool wrapSelection;
    /// <summary>
    /// When set, this check can veto a Next or Previous move through its out parameter.
    /// </summary>
    public PreCheck preCheck;

    [Header("Sounds")]
    [FMODUnity.EventRef]
    public string selectionChangeSound;

    [FMODUnity.EventRef]
    public string selectSound;

    /// <summary>
    /// Both arrays are indexed by selection. A missing, blank or whitespace entry falls back to the
    /// matching generic sound.
    /// </summary>
    [FMODUnity.EventRef]
    public string[] specificSelectionChangedSounds;

    [FMODUnity.EventRef]
    public string[] specificSelectionSounds;

    /// <summary>
    /// This field is not serialized, so every menu starts with no selection until it is woken or
    /// hovered.
    /// </summary>
    [System.NonSerialized]
    public int currentSelection = UNSET;

    public LittleMenu()
    {
        menuCommands = new List<MenuCommand>();
        subPreviouses = new List<MenuCommand>();
        subNexts = new List<MenuCommand>();
        highlightElements = new List<GameObject>();
        optionsEnabledState = new List<bool>();
    }

    /// <summary>
    /// Does nothing when the value is unchanged, so repeated hovers make no sound and fire no
    /// callback. The silently flag suppresses only the sound. The value is not range-checked.
    /// </summary>
    public void SetCurrentSelection(int value, bool silently = false)
    {
        if (currentSelection != value)
        {
            currentSelection = value;
            if (!silently)
            {
                PlayUISound(currentSelection, specificSelectionChangedSounds, selectionChangeSound);
            }
            OnSelectionChange();
        }
    }

    public void UpdateHighlights() // Show which option is highlighted
    {
        // Skipped unless there is exactly one highlight per command. When it runs, only the
        // element at currentSelection is active, and none is active when the selection is UNSET.
        if (highlightElements.Count == menuCommands.Count)
        {
            for (int i = 0; i < highlightElements.Count; ++i)
            {
                if (i == currentSelection)
                {
                    highlightElements[i].SetActive(true);
                }
                else
                {
                    highlightElements[i].SetActive(false);
                }
            }
        }
    }

    public void OnSelectionChange()
    {
        UpdateHighlights();

        if (onSelectionChange != null)
        {
            onSelectionChange();
        }
    }

    /// <summary>
    /// First maps the target into range. If that option is disabled, it keeps stepping by delta
    /// without wrapping. Example with four options where only option 0 is disabled and wrapping is
    /// on: from 3, +1 maps to 0, which is disabled, so it steps to 1 and selects 1.
    /// </summary>
    void ChangeSelection(int delta)
    {
        int newSelection = GetSelectionInRange(this.currentSelection + delta);
        if (optionsEnabledState != null && optionsEnabledState.Count == menuCommands.Count && delta != 0 && !optionsEnabledState[newSelection])
        {
            do
            {
                newSelection += delta;
            } while (newSelection < optionsEnabledState.Count && newSelection >= 0 && !optionsEnabledState[newSelection]);
            // If stepping runs off either end with no enabled option found, the move is abandoned
            // and the selection stays put.
            if (newSelection >= optionsEnabledState.Count || newSelection < 0)
            {
                return;
            }
        }
        if (newSelection != currentSelection)
        {
            SetCurrentSelection(newSelection);
        }
    }

    /// <summary>
    /// With wrapping on, the code corrects the sign because C# % keeps it: -1 % 4 is -1, and adding
    /// 4 gives 3. Without wrapping, the value is clamped, so with four options 4 becomes 3 and -1
    /// becomes 0.
    /// </summary>
    int GetSelectionInRange(int newSelection)
	{
        if (wrapSelection)
        {
            newSelection %= menuCommands.Count;
            if (newSelection < 0)
            {
                newSelection += menuCommands.Count;
            }
            return newSelection;
        }
        else
        {
            return Mathf.Clamp(newSelection, 0, menuCommands.Count - 1);
        }
    }


    public void Next()
    {
        // A stale menu uses up this input to select option 0 instead of moving.
        if (WakeIfNeeded())
        {
            return;
        }
        if (preCheck != null)
        {
            preCheck(out bool changeIsAllowed);
            if (changeIsAllowed)
            {
                ChangeSelection(1);
            }
        }
        else
        {
            ChangeSelection(1);
        }
    }

    public void Previous()
    {
        if (WakeIfNeeded())
        {
            return;
        }
        if (preCheck != null)
        {
            preCheck(out bool changeIsAllowed);
            if (changeIsAllowed)
            {
                ChangeSelection(-1);
            }
        }
        else
        {
            ChangeSelection(-1);
        }
    }

    /// <summary>
    /// When the menu was stale, the first press only wakes it at option 0 and the command runs on a
    /// later press. An empty list or an out-of-range index is logged and no command runs. The sound
    /// plays before the command runs.
    /// </summary>
    public void Select()
    {
        if (WakeIfNeeded())
        {
            return;
        }

        if (menuCommands == null)
        {
            Debug.LogError("Attempsting to run little menu command but the list is null");
            return;
        }

        if (menuCommands.Count <= 0)
        {
            Debug.LogError("Attempting to run little menu command but the list is empty");
            return;
        }

        if (currentSelection < 0 || currentSelection >= menuCommands.Count)
        {
            Debug.LogError("Attempting to run little menu command but the currentSelection (" + currentSelection + ") is out of bounds (length: " + menuCommands.Count + ")");
            return;
        }

        PlayUISound(currentSelection, specificSelectionSounds, selectSound);

        menuCommands[currentSelection]();
    }

    /// <summary>
    /// Plays the specific sound for this index when the array covers the index and the entry is not
    /// blank. Otherwise it plays the generic sound if that is non-empty. Nothing plays for UNSET.
    /// </summary>
    public void PlayUISound(int selection, string[] specificSounds, string genericSound)
	{
        if (selection == UNSET)
		{
            return;
		}
        if (specificSounds != null && specificSounds.Length > selection && !string.IsNullOrWhiteSpace(specificSounds[selection]))
		{
            AudioManager.TriggerOneShotEvent(specificSounds[selection]);
		}
		else if (!string.IsNullOrEmpty(genericSound))
		{
            AudioManager.TriggerOneShotEvent(genericSound);
        }
	}

    public void SubNext()
    {
        // Runs the current option's sub-command, if the list has one and it is non-null. It
        // neither wakes the menu nor changes the selection.
        if (currentSelection != UNSET && subNexts != null && subNexts.Count > currentSelection)
        {
            subNexts[currentSelection]?.Invoke();
        }
    }
    public void SubPrevious()
    {
        if (currentSelection != UNSET && subPreviouses != null && subPreviouses.Count > currentSelection)
        {
            subPreviouses[currentSelection]?.Invoke();
        }
    }

    // returns wasStale
    public bool WakeIfNeeded()
	{
        // Any negative selection counts as stale. Selecting 0 without the silent flag plays the
        // sound and updates the highlights. Returning true tells callers to drop the input.
        if (currentSelection < 0)
        {
            // selection is stale (likely return from having gone to another menu)
            this.SetCurrentSelection(0);
            return true;
        }

        return false;
    }
    
    public delegate void MenuCommand();

    public delegate void PreCheck(out bool changeIsAllowed);
}
