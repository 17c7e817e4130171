/*
 * A plain class, not a Unity component, used as a menu entry. It instantiates a ButtonUI prefab,
 * subscribes to its click and hover events, and on Select runs buttonCommand, then plays
 * selectSound through FMOD if one is set. A click with delta 0 selects; other deltas are ignored
 * here and used by subclasses such as SettingsOption.
 */
using UnityEngine;
using System;


public class SettingsButton : SettingsPadding
{
    public string prefixString;

    public ButtonUI buttonUI;
    public LittleMenu.MenuCommand buttonCommand;
    public Action<bool> OnSettingHoveredEvent;

    public LittleMenu.MenuCommand onChangePresave;

    [FMODUnity.EventRef]
    public string selectSound;

    protected string labelString = "UNSET";

    public SettingsButton()
    {
    }

    public SettingsButton(string label, LittleMenu.MenuCommand command, string FMODselectEvent = "")
    {
        labelString = label;
        buttonCommand = command;
        selectSound = FMODselectEvent;
    }

    public override void Initialize(GameObject buttonPrefab, Transform parent)
    {
        // Calls the static Instantiate through MonoBehaviour, since this class does not derive
        // from a Unity object.
        buttonUI = MonoBehaviour.Instantiate(buttonPrefab, parent, false).GetComponent<ButtonUI>();
        if (buttonUI == null) Debug.LogError("Empty ButtonUI");
        buttonUI.Initialize(labelString, prefixString);
        buttonUI.OnButtonClickEvent += OnButtonClicked;
        buttonUI.OnButtonHoverChangedEvent += OnButtonHovered;
        initialised = true;
    }

    ~SettingsButton()
    {
        // The (object) cast tests for a real C# null and bypasses Unity's overloaded ==, so the
        // handlers are removed even from a destroyed ButtonUI.
        if ((object)buttonUI == null) return;
        buttonUI.OnButtonClickEvent -= OnButtonClicked;
        buttonUI.OnButtonHoverChangedEvent -= OnButtonHovered;
    }

    public virtual void Refresh()
    {
        if (buttonUI)
        {
            buttonUI.SetLabel(labelString, prefixString);
            buttonUI.Refresh();
        }
    }

    public virtual void Select()
    {
        if (buttonCommand != null)
        {
            buttonCommand();
            // The sound plays only when a command exists, and only after that command has run.
            if (!string.IsNullOrEmpty(selectSound)) AudioManager.TriggerOneShotEvent(selectSound);
        }
    }

    public override void SetHighlight(bool active)
    {
        buttonUI.SetHighlight(active, false);
    }

    protected virtual void OnButtonClicked(int delta)
    {
        if (delta == 0) 
            Select();
    }

    protected void OnButtonHovered(bool state)
    {
        if(OnSettingHoveredEvent != null) OnSettingHoveredEvent(state);
    }
}
