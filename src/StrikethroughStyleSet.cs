/*
 * An asset holding the strikethrough line prefab and two sets of per-language styles. GetStyle
 * picks a set by use case, then picks an entry by the language LocalizationManager reports at the
 * moment of the call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public struct StrikethroughStyleMultiLanguage
{
    public StrikethroughStyle latin;
    public StrikethroughStyle japanese;

    public StrikethroughStyle GetStyleFor(LocalizationLanguage language)
	{
        // Only Japanese has its own style. Every other language uses the latin style.
        if (language == LocalizationLanguage.japanese)
        {
            return japanese;
        }
		else
		{
            return latin;
		}
	}

    public StrikethroughStyle GetStyleForCurrentLanguage()
	{
        // The language is read on each call, so after a language switch the new style applies at
        // the next Refresh.
        return GetStyleFor(LocalizationManager.instance.language);
    }
}

[CreateAssetMenu(fileName = "StikethroughStyleSet", menuName = "GooseData/StikethroughStyleSet", order = 1)]
public class StrikethroughStyleSet : ScriptableObject
{
    public GameObject strikethroughLinePrefab;

    public StrikethroughStyleMultiLanguage styles;
    public StrikethroughStyleMultiLanguage menuUnderlineStyles;

    /// <summary>
    /// MenuUnderline selects the underline styles. Every other use case, including the default
    /// Goal, uses the general styles.
    /// </summary>
    public StrikethroughStyle GetStyle(StrikethroughUseCase useCase = StrikethroughUseCase.Goal)
	{
        if (useCase == StrikethroughUseCase.MenuUnderline)
        {
            return menuUnderlineStyles.GetStyleForCurrentLanguage();
        }
		else
		{
            return styles.GetStyleForCurrentLanguage();
        }
    }

    public GameObject GetStrikethroughLinePrefab()
	{
        return strikethroughLinePrefab;
	}
}
