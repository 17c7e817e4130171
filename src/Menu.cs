/*
 * Serves as the abstract base for settings-style menu screens. Subclasses build the SettingsButton
 * options in Initialize and handle directional, accept and back input. The base keeps those
 * buttons, the UIList and an optional Scrollable in step with the LittleMenu's current selection
 * index. MenuEnter builds the menu lazily on first entry, RefreshAll redraws every option and the
 * highlight, and ClearInit tears the built rows down so the next MenuEnter rebuilds them. Mouse
 * hover feeds the same selection index through OnOptionHovered.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Rewired;

public abstract class Menu : MonoBehaviour, IMenuScreen {
	[SerializeField]
	protected GameObject settingPaddingPrefab;
	[SerializeField]
	protected GameObject settingButtonPrefab;
	[SerializeField]
	protected LocalizedText titleText;
	[SerializeField]
	protected Scrollable scroll;
	[SerializeField]
	protected UIList settingsUIList;

	/// <summary>
	/// MenuEnter calls Initialize only while this is false; ClearInit sets it back to false so the
	/// menu is rebuilt on the next entry.
	/// </summary>
	protected bool initialized = false;

	/// <summary>
	/// Index i in this list is selection index i of littleMenu, as UpdateHighlight compares
	/// currentSelection with i; it is null after ClearInit until rebuilt.
	/// </summary>
	protected List<SettingsButton> options;

	public LittleMenu littleMenu;

	[FMODUnity.EventRef]
	[SerializeField]
	protected string exitMenuSound;

	public LittleMenu mouseableLittleMenu { get { return littleMenu; } }

	public void Dummy() {
	}

	public virtual void RefreshAll() {
		// Hidden menus skip the refresh, so hover or refresh calls made while inactive do no work.
		if (!this.gameObject.activeSelf) return;
		foreach (SettingsButton optionButton in options) {
			optionButton.Refresh();
		}
		settingsUIList.Refresh();
		if (scroll) scroll.Refresh();
		UpdateHighlight();
	}

	protected void ClearInit() {
		Transform t = settingsUIList.transform;
		for (int i = t.childCount - 1; i >= 0; --i) {
			Destroy(t.GetChild(i).gameObject);
		}
		options.Clear();
		options = null;
		littleMenu.onSelectionChange = null;
		littleMenu.menuCommands.Clear();
		// Resets the selection to UNSET so no stale index points into the rebuilt option list.
		littleMenu.currentSelection = LittleMenu.UNSET;
		initialized = false;
	}

	protected abstract List<SettingsPadding> GenerateMenuOptions();

	protected abstract void Initialize();

	/// <summary>
	/// At most one option is lit: the one at currentSelection, or none when the selection is UNSET
	/// or out of range.
	/// </summary>
	protected void UpdateHighlight() {
		for (int i = 0; i < options.Count; ++i) {
			options[i].SetHighlight(littleMenu.currentSelection == i);
		}
	}

	public virtual void MenuEnter() {
		this.enabled = true;
		if (!initialized) Initialize();
		this.gameObject.SetActive(true);
	}

	public virtual void MenuExit() {
		this.enabled = false;
		Cursor.visible = false;
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Grows specificSelectionSounds to at least one slot per option, padding with null, then
	/// writes each option's non-blank selectSound into the slot of the same index; entries for
	/// options without a sound are kept. E.g. 2 existing sounds and 4 options give an array of 4
	/// whose last two are null unless those options supply sounds.
	/// </summary>
	protected void OverwriteSpecificSounds() {
		// find the correct array to place the sounds
		if (littleMenu.specificSelectionSounds == null || littleMenu.specificSelectionSounds.Length == 0)
			littleMenu.specificSelectionSounds = new string[options.Count];
		else {
			List<string> tmpSpecificSounds = new List<string>(littleMenu.specificSelectionSounds);
			while (tmpSpecificSounds.Count < options.Count) tmpSpecificSounds.Add(null);
			littleMenu.specificSelectionSounds = tmpSpecificSounds.ToArray();
		}

		// assign all the unique sounds
		for (int i = 0; i < options.Count; ++i)
			if (!string.IsNullOrWhiteSpace(options[i].selectSound))
				littleMenu.specificSelectionSounds[i] = options[i].selectSound;
	}

	/// <summary>
	/// Leaving clears the selection only if this option is still selected, so entering B before A's
	/// exit arrives does not wipe B's selection.
	/// </summary>
	protected void OnOptionHovered(int optionIndex, bool hoverActive) {
		if (hoverActive) littleMenu.SetCurrentSelection(optionIndex, false);
		else if (littleMenu.currentSelection == optionIndex) littleMenu.SetCurrentSelection(LittleMenu.UNSET, false);
		RefreshAll();
	}


	public abstract void Back();

	public abstract void Accept();

	public virtual void Goals() { }

	public virtual void Tertiary() { }

	public virtual void Pause() { }

	public abstract void Down();

	public abstract void Up();

	public abstract void Left();

	public abstract void Right();

	public virtual void Esc() {
	}
}
