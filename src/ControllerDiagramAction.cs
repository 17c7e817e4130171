/*
 * Writes one button slot's label by localizing the action key, carrying over the formatting
 * already on the label text, and joining the glyph with a space.
 */
using TMPro;
using UnityEngine;

using Rewired;
using Rewired.Examples;

public class ControllerDiagramAction : MonoBehaviour
{
    [SerializeField] private LocalizedText actionLabel;

    private string _glyph;

    public void SetLabel(string actionString, string glyph)
    {
        _glyph = glyph;
        string actionValue = actionString;

        actionValue = LocalizationManager.GetLocalizedValue(actionString);
        // The TMP_Text reference is fetched from the label's own object the first time it is
        // missing.
        if (actionLabel.text == null)
        {
            actionLabel.text = actionLabel.GetComponent<TMP_Text>();
        }
        // save the current formatting
        actionValue = LocalizationManager.GetTransferedText(actionValue, actionLabel.text);

        // A null or blank glyph leaves the action name alone. leftSide, true by default, puts the
        // glyph after the name, otherwise before it.
        if (!string.IsNullOrWhiteSpace(glyph))
        {
            if (leftSide)
            {
                actionValue += " " + glyph;
            }
            else
            {
                actionValue = glyph + " " + actionValue;
            }
        }

        actionLabel.ChangeText(actionValue, true, true);
    }
    [SerializeField]
    bool leftSide = true;
}
