using TMPro;
using UnityEngine;

/// <summary>
/// Scale applied to a font for one use case.
/// </summary>
[System.Serializable]
public struct FontMappingScaling
{
    public float scale;
    public UseCase useCase;

    public enum UseCase
    {
        GoalsMenu,
        ControlsDiagram
    }
}

/// <summary>
/// Font tags, with separate pairs used only when the matching legible-mode flag is set.
/// </summary>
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
