/*
 * Maps the operating system language reported by Unity to the game's localization languages,
 * falling back to English for anything not listed.
 */
using TMPro;
using UnityEngine;

public class StandaloneLanguageMapper : SystemLanguageMapper
{
    public override LocalizationLanguage GetSystemLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                return LocalizationLanguage.english;

            case SystemLanguage.Spanish:
                return LocalizationLanguage.spanish;

            case SystemLanguage.French:
                return LocalizationLanguage.french;

            case SystemLanguage.German:
                return LocalizationLanguage.german;

            case SystemLanguage.Italian:
                return LocalizationLanguage.italian;

            case SystemLanguage.Japanese:
                return LocalizationLanguage.japanese;

            // Both generic and simplified Chinese map to simplified Chinese.
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.Chinese:
                return LocalizationLanguage.simplifiedChinese;

            case SystemLanguage.Russian:
                return LocalizationLanguage.russian;

            case SystemLanguage.Korean:
                return LocalizationLanguage.korean;

            // All Portuguese maps to Brazilian Portuguese, since Unity reports no regional variant
            // here.
            case SystemLanguage.Portuguese:
                return LocalizationLanguage.brazilianPortuguese;

            case SystemLanguage.Polish:
                return LocalizationLanguage.polish;

            case SystemLanguage.Turkish:
                return LocalizationLanguage.turkish;

            case SystemLanguage.Czech:
                return LocalizationLanguage.czech;

            case SystemLanguage.Dutch:
                return LocalizationLanguage.dutch;

            // Any unlisted language, such as Swedish, gets English.
            default:
                return LocalizationLanguage.english;
        }
    }
}
