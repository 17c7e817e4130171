/*
 * Holds per-language font settings: which substitution tags apply to a text's current font, and
 * how much to scale text for a use case. Lookups take the language's own entry, with the Latin
 * entry as the fallback for any language not listed, and a language can send its transfers back to
 * the Latin entry.
 */
using UnityEngine;
using TMPro;

[CreateAssetMenu(fileName = "FontMappingData", menuName = "GooseData/FontMappingData", order = 1)]
public class FontMappingData : ScriptableObject
{
    [System.Serializable]
    public struct FontMappingLanguage
    {
        public LocalizationLanguage language;
        public bool useLatinTransfers;
        public FontMappingTransfer[] transfers;
        public FontMappingScaling[] scalings;

        /// <summary>
        /// Returns the scale of the first matching use case; with no match the factor is 1, so
        /// callers leave sizes unchanged.
        /// </summary>
        public float GetScaling(FontMappingScaling.UseCase useCase)
        {
            foreach (var scale in scalings)
            {
                if (scale.useCase == useCase)
                {
                    return scale.scale;
                }
            }

            return 1; // no scaling provided!
        }
    }

    public FontMappingLanguage latinScript;
    public FontMappingLanguage[] languages;

    public FontMappingLanguage GetLanguage(LocalizationLanguage language)
    {
        // Starts from latinScript so an unlisted language gets the Latin settings; the first
        // listed match wins.
        FontMappingLanguage result = latinScript;
        foreach (var item in languages)
        {
            if (item.language == language)
            {
                result = item;
                break;
            }
        }

        return result;
    }

    public bool GetTransfer(LocalizationLanguage language, TMP_Text textMesh, out FontMappingTransfer fontMappingTransfer)
    {
        fontMappingTransfer = default(FontMappingTransfer);

        FontMappingLanguage fontMappingLanguage = GetLanguage(language);

        if (fontMappingLanguage.useLatinTransfers)
        {
            fontMappingLanguage = latinScript;
        }

        bool foundLikeTransfer = false;
        foreach (var item in fontMappingLanguage.transfers)
        {
            // Matches on the exact font asset of the text, and the first transfer for that font is
            // used.
            if (item.originalFont == textMesh.font)
            {
                foundLikeTransfer = true;
                fontMappingTransfer = item;
                break;
            }
        }

        // On false the out value stays default, so callers must check the return value before
        // reading it.
        if (!foundLikeTransfer)
        {
            return false;
        }

        return true;
    }

    public float GetScaling(LocalizationLanguage language, FontMappingScaling.UseCase useCase)
    {
        return GetLanguage(language).GetScaling(useCase);
    }
}
