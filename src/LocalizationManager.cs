/*
 * Loads the string table for the chosen language from StreamingAssets into a key-to-text
 * dictionary and serves lookups through static methods on one persistent instance. The language
 * comes from the saved preferences once SettingsWardrobe has loaded them. It changes through
 * SetLanguage or by editing the language field, which Update polls. Each load rebuilds the
 * dictionary and raises onChangeLanguage so listeners can refresh. Text can also be wrapped in
 * font substitution tags from FontMappingData, chosen by the text's font and the legibility
 * settings.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;


[System.Serializable]
public class LocalizationData
{
    public LocalizationItem[] items;
}

[System.Serializable]
public class LocalizationItem
{
    public string key;
    public string value;
}

public class LocalizationManager : MonoBehaviour
{
	public delegate void LanguageChangeEvent();
    /// <summary>
    /// Static, so listeners can subscribe without holding a reference to the instance.
    /// </summary>
    public static LanguageChangeEvent onChangeLanguage;
    public LocalizationLanguage language = LocalizationLanguage.english;
    /// <summary>
    /// The language whose table is loaded; it is static and is compared against language to detect
    /// changes.
    /// </summary>
    private static LocalizationLanguage rememberedLanguage;
    public static LocalizationManager instance;

    public Dictionary<string, string> localizedText;
    bool isReady = false;

	public const LocalizationLanguage fallbackLanguage = LocalizationLanguage.english;
    public FontMappingData fontMappingData;

    SystemLanguageMapper systemLanguageMapper;

	void Awake()
	{
        // The first manager becomes the instance and later duplicates destroy themselves, so every
        // static method goes through one object.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        systemLanguageMapper = new StandaloneLanguageMapper();

        // If the preferences are already loaded the table loads now; otherwise loading waits for
        // the loaded event.
        if (SettingsWardrobe.Iniitialised)
        {
            OnPrefencesLoaded();
        }
        else
        {
            SettingsWardrobe.OnPreferencesLoadedEvent += OnPrefencesLoaded;
        }
    }

    void OnPrefencesLoaded()
    {
        language = rememberedLanguage = SettingsWardrobe.LanguagePreference;

        LoadLocalizedText(GetLanguageFilePath());
    }

    void Update()
    {
        // Catches language being changed directly on the instance, for example in the Inspector,
        // and reloads once.
        if (language != rememberedLanguage)
        {
            LoadLocalizedText(GetLanguageFilePath());
            rememberedLanguage = language;
        }
    }

    public static LocalizationLanguage GetLanguage()
    {
        return rememberedLanguage;
    }

    public static void SetLanguage(LocalizationLanguage language)
    {
        // Setting the same language again does nothing; otherwise the table reloads before
        // rememberedLanguage is updated.
        if (language != rememberedLanguage)
        {
            instance.language = language;
            instance.LoadLocalizedText(instance.GetLanguageFilePath());

            rememberedLanguage = language;
        }
    }

    public string GetNameOfLangugae(LocalizationLanguage language)
    {
        switch (language)
        {
            case LocalizationLanguage.english:
                return "english";
            case LocalizationLanguage.french:
                return "french";
            case LocalizationLanguage.italian:
                return "italian";
            case LocalizationLanguage.german:
                return "german";
            case LocalizationLanguage.spanish:
                return "spanish";
            case LocalizationLanguage.simplifiedChinese:
                return "chinese";
            case LocalizationLanguage.japanese:
                return "japanese";
            case LocalizationLanguage.russian:
                return "russian";
            case LocalizationLanguage.korean:
                return "korean";
            case LocalizationLanguage.brazilianPortuguese:
                return "brazilianportuguese";
            case LocalizationLanguage.polish:
                return "polish";
            case LocalizationLanguage.turkish:
                return "turkish";
            case LocalizationLanguage.czech:
                return "czech";
            case LocalizationLanguage.dutch:
                return "dutch";
            // Any language without its own case loads the English table.
            default:
                return "english";
        }
    }

    public string GetLanguageFilePath()
    {
        string nameOfLanguage = GetNameOfLangugae(language);
        // Example: french gives StringTables/french.json, which LoadLocalizedText resolves against
        // the StreamingAssets folder.
        return "StringTables/" + nameOfLanguage + ".json";
    }

    public void LoadLocalizedText(string fileName)
    {
        // A fresh dictionary is made on every load, so a missing file leaves it empty and every
        // lookup then returns the missing-text string.
        localizedText = new Dictionary<string, string>();
        string filePath = System.IO.Path.Combine(Application.streamingAssetsPath, fileName);

        if (System.IO.File.Exists(filePath))
        {
            string dataAsJson = System.IO.File.ReadAllText(filePath);
            LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(dataAsJson);

            for (int i = 0; i < loadedData.items.Length; i++)
            {
                // Items after the first empty key are ignored.
                if (loadedData.items[i].key.Length == 0)
                {
                    break;
                }
                // A duplicate key takes the later value.
                localizedText[loadedData.items[i].key] = loadedData.items[i].value;
            }
        }
        else
        {
            Debug.LogError("Cannot find langauge file at: " + filePath);
        }

        // The manager is marked ready and listeners are notified even when the file was missing.
        isReady = true;
        OnLanguageChange();
    }

    public static void OnLanguageChange()
    {
        if (onChangeLanguage != null)
        {
            onChangeLanguage.Invoke();
        }
    }

	public static string GetLocalizedValue(string key)
	{
		// Until the first load finishes, callers get the loading placeholder instead of a lookup.
		if (!instance.isReady)
		{
            Debug.LogWarning($"trying to load text {key} before manager is ready");
			return localizedTextStillLoading;
		}

		// PlatformOverride returns the key unchanged, so both lookups below test the same key.
		string platformSpecificKey = PlatformOverride(key);

		if (instance.localizedText.ContainsKey(platformSpecificKey))
		{
			return instance.localizedText[platformSpecificKey];
		}
		else if (instance.localizedText.ContainsKey(key))
		{
			return instance.localizedText[key];
		}
		else
		{
            Debug.LogWarning("there is no localized text for the key: " + key);
			return instance.missingTextString;
		}
	}

    public static string PlatformOverride(string key)
    {

        return key;
    }

    public static string GetLocalizedValue(string key, TMP_Text textMesh)
	{
		return GetTransferedText(GetLocalizedValue(key), textMesh);
	}

    public static string GetTransferedText(string textToDisplay, TMP_Text textMesh)
    {
        FontMappingTransfer fontMappingTransfer = new FontMappingTransfer();
        // The font match uses the language on the instance; with no transfer for the text's font,
        // the text comes back unchanged.
        if (instance.fontMappingData.GetTransfer(instance.language, textMesh, out fontMappingTransfer))
        {
            // The settings-legible mode takes precedence over the general legible mode, and the
            // normal tags apply when neither is active or neither differs.
            if (fontMappingTransfer.isDifferentInSettingsLegibleMode && SettingsWardrobe.UseLegibleSettingsFont)
            {
                return fontMappingTransfer.settingsLegibleOpeningTag + textToDisplay + fontMappingTransfer.settingsLegibleClosingTag;
            }
            else if (fontMappingTransfer.isDifferentInLegibleMode && SettingsWardrobe.UseLegibleFont)
            {
                return fontMappingTransfer.legibleOpeningTag + textToDisplay + fontMappingTransfer.legibleClosingTag;
            }
            else
            {
                return fontMappingTransfer.openingTag + textToDisplay + fontMappingTransfer.closingTag;
            }
        }

        return textToDisplay;
    }

	public Dictionary<string, string>.KeyCollection GetIds()
	{
		// This is a view of the current dictionary; a later load creates a new dictionary, so an
		// earlier view keeps showing the old keys.
		return this.localizedText.Keys;
	}

    public static bool UsingSystemLanguage()
    {
        // True when the chosen language equals the one the platform mapper reports.
        return instance.language == GetSystemLanguage();
    }

	public static LocalizationLanguage GetSystemLanguage()
	{
		return instance.systemLanguageMapper.GetSystemLanguage();
	}

    public static float GetFontMappingScaling(FontMappingScaling.UseCase useCase)
    {
        return instance.fontMappingData.GetScaling(instance.language, useCase);
    }

    const string localizedTextStillLoading = "loading...";
    string missingTextString = "Localized text not found";

}
