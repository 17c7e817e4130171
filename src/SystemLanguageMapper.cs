/*
 * Abstract base for platform-specific detection of the system's localization language.
 */
using UnityEngine;

public abstract class SystemLanguageMapper
{
    public abstract LocalizationLanguage GetSystemLanguage();
}
