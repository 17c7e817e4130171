/*
 * When enabled, replaces textBox's text with noSaveUserString only if GameSettings forces Xbox
 * user prompts; otherwise the text is left unchanged.
 */
using Rewired;
using UnityEngine;

public class XboxOneSaveTextChanger : MonoBehaviour
{
    public string noSaveUserString;   
    public LocalizedText textBox;

    public static bool ShouldShowUserPrompt()
    {
        return GameSettings.currentSettings.forceXboxUserPrompts;
    }

    public void OnEnable()
    {
        if (ShouldShowUserPrompt())
        {
            textBox.ChangeText(noSaveUserString);
        }
    }

}
