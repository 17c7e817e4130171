/*
 * Scales this object by the current language's factor for its use case, relative to the scale it
 * had at Start, and reapplies the factor whenever the language changes while enabled.
 */
using TMPro;
using UnityEngine;

public class LanguageScaler : MonoBehaviour
{
    Vector3 initialScale;
    bool hasStarted = false;

    public FontMappingScaling.UseCase useCase;

    void Start()
    {
        initialScale = transform.localScale;
        hasStarted = true;

        OnEnable();
    }

    public void Refresh()
    {
        var scale = LocalizationManager.GetFontMappingScaling(useCase);
        transform.localScale = initialScale * scale;
    }

    void OnEnable()
    {
        // The first OnEnable runs before Start, when initialScale is not yet captured, so Start
        // subscribes instead.
        if (!hasStarted) return;

        LocalizationManager.onChangeLanguage += OnChangeLanguage;
        Refresh();
    }

    void OnDisable()
    {
        LocalizationManager.onChangeLanguage -= OnChangeLanguage;
    }

    public void OnChangeLanguage()
    {
        Refresh();
    }
}
