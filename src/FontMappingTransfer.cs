/*
 * Maps an original TMP font to wrapping tags, with alternate tag pairs used when legible mode or
 * the settings legible mode differs.
 */
using TMPro;
using UnityEngine;

[System.Serializable]
public struct FontMappingTransfer
{
    public TMP_FontAsset originalFont;
    public string openingTag;
    public string closingTag;

    public bool isDifferentInLegibleMode;

    public string legibleOpeningTag;
    public string legibleClosingTag;

    public bool isDifferentInSettingsLegibleMode;

    public string settingsLegibleOpeningTag;
    public string settingsLegibleClosingTag;
}
