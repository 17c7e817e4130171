/*
 * Binds one SettingInfo to a SettingUI through an inner LittleMenu whose selection index is the
 * setting's value. Arrow clicks call Next or Previous on the menu, and onSelectionChange writes
 * the index back into the setting. When applyImmediate is true it also applies and saves at once;
 * otherwise each menu command is this.Select, which applies and saves on confirm. lastAppliedValue
 * keeps Apply and Save from running again for an unchanged value. Initialize must run before
 * Refresh or UpdateOptions, because it sets settingUI and selectionChoices.
 */
using UnityEngine;


public class SettingsOption : SettingsButton
{
    public LittleMenu Menu { get; private set; }
    protected string[] selectionChoices;

    public SettingUI settingUI;
    private SettingInfo setting;
    /// <summary>
    /// The value last applied and saved. ApplyAndSave compares against it, so choosing option 2 and
    /// then 2 again applies nothing the second time.
    /// </summary>
    private int lastAppliedValue;
    protected bool applyImmediate = true;

    public SettingsOption(SettingInfo settingClass, bool wrapSelection, string selectionChangeSFX, bool applyImmediately = true) : base()
    {
        setting = settingClass;
        applyImmediate = applyImmediately;
        Menu = new LittleMenu();
        Menu.selectionChangeSound = selectionChangeSFX;
        Menu.wrapSelection = wrapSelection;
        // Every selection change on the menu passes through SetSettingToSelectedOption.
        Menu.onSelectionChange += SetSettingToSelectedOption;
    }

    ~SettingsOption()
    {
        Menu.onSelectionChange = null;
    }

    public void ReInit()
    {
        // Resets the baseline to the current value, so a later ApplyAndSave only acts on changes
        // made after this call.
        lastAppliedValue = setting.Value;
    }

    public override void Initialize(GameObject buttonPrefab, Transform parent)
    {
 	    base.Initialize(buttonPrefab, parent);
        settingUI = (SettingUI)buttonUI;
        settingUI.SetValueDontLocalise(!setting.LocaliseOptions);
        labelString = setting.Label;
        selectionChoices = setting.Options;
        Menu.currentSelection = setting.Value;
        lastAppliedValue = setting.Value;
        // Adds one command per option so that the menu count equals the option count; Refresh uses
        // that count to hide the right arrow at the last option.
        for (int i = 0; i < selectionChoices.Length; ++i)
        {
            //Should we apply the setting as soon as it changes
            //or wait till the user has chosen your setting and moved on
            if (applyImmediate)
                Menu.menuCommands.Add(delegate {});
            else 
                Menu.menuCommands.Add(this.Select);
        }
    }

    public void UpdateOptions()
    {
        // Does nothing before Initialize. Otherwise it rebuilds the commands from the setting's
        // current Options, for example when the list changes length, and then refreshes.
        if (!initialised)
        {
            return;
        }
        Menu.menuCommands.Clear();
        selectionChoices = setting.Options;
        Menu.currentSelection = setting.Value;

        for (int i = 0; i < selectionChoices.Length; ++i)
        {
            if (applyImmediate)
                Menu.menuCommands.Add(delegate {});
            else 
                Menu.menuCommands.Add(this.Select);
        }

        Refresh();
    }

    public override void Refresh()
    {
        Menu.currentSelection = setting.Value;
        if(selectionChoices == null || selectionChoices.Length == 0)
        {
            Debug.LogWarning("selection choices null or 0 length for option" + labelString);
            return;
        }
        if(Menu.currentSelection < 0 || Menu.currentSelection >= selectionChoices.Length)
        {
            Debug.LogWarning("menu current selection is out of bounds with "
                + Menu.currentSelection + " on "+ labelString);
        }
        settingUI.SetValue(selectionChoices[Menu.currentSelection]);
        settingUI.SetLabel(labelString, prefixString);
        // Without wrapping, the left arrow hides at index 0 and the right arrow at the last
        // command. With 3 options, index 2 shows only the left arrow. With wrapping, both arrows
        // are left as they were.
        if (!Menu.wrapSelection)
        {
            settingUI.ShowLeftArrow(Menu.currentSelection != 0);
            settingUI.ShowRightArrow(Menu.currentSelection != Menu.menuCommands.Count - 1);
        }
        settingUI.Refresh();
    }

    protected override void OnButtonClicked(int delta)
    {
        // Delta 0 confirms through the menu and returns without a Refresh. A positive delta steps
        // forward and a negative one steps back, and either step ends in a Refresh.
        if (delta == 0)
        {
            Menu.Select();
            return;
        }
        else if (delta > 0)
        {
            Menu.Next();
        }
        else if (delta < 0) 
        {
            Menu.Previous();
        }
        Refresh();
    }

    public override void Select()
    {
        ApplyAndSave();
    }

    public void ApplyAndSave()
    {
        // Apply and Save run only when the value differs from lastAppliedValue, and the baseline
        // is updated before they run.
        if (lastAppliedValue != setting.Value)
        {
            lastAppliedValue = setting.Value;
            Debug.Log("Saving setting " + setting.saveLabel);
            setting.Apply();
            setting.Save();
        }
    }

    public void SetSettingToSelectedOption()
    {
        // The value is written before onChangePresave runs, so that hook sees the new value before
        // any apply and save.
        setting.Value = Menu.currentSelection;
        if (onChangePresave != null) onChangePresave();
        if (applyImmediate)
            ApplyAndSave();
        Refresh();
    }

    public void ResetToDefault()
    {
        // Saves only when ResetToDefault reports a change. The baseline is then synced, so
        // ApplyAndSave will not apply the reset value again.
        if (setting.ResetToDefault())
        {
            setting.Save();
            Debug.Log("Resetting " + setting.Label);
        }
        lastAppliedValue = setting.Value;
        Menu.SetCurrentSelection(setting.Value, false);
    }
}
