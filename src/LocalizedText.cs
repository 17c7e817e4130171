/*
 * Fills a TextMeshPro text from a string table key, choosing among alternate keys by controller
 * setup and player count. It refreshes when the language or controller glyphs change. Start sets
 * hasStarted and calls OnEnable, so event subscription and the first Refresh wait until Start.
 * Later enables subscribe and refresh directly, and disables unsubscribe.
 */
using TMPro;
using UnityEngine;

public class LocalizedText : MonoBehaviour
{
    [HideInInspector]
    public TMP_Text text;

    [Header("text keys")]
    public string StringTableId;

    public string multiplayerStringTableId;
    public string keyboardMixedId;
    public string keyboardOnlyId;
    public string singleJoyConOnlyId;

    [Header("settings")]
    public bool hasControlIcon;

    public bool dontLocalize;
    public bool specialCaseTransfer;

    private bool hasStarted;

    private void Awake()
    {
        if (text == null)
            text = GetComponent<TMP_Text>();
    }

    private void Start()
    {
        hasStarted = true;
        OnEnable();
    }

    public void Refresh()
    {
        if (text == null)
            text = GetComponent<TMP_Text>();

        // Later checks override earlier ones, so the priority is single Joy-Con, then multiplayer,
        // then keyboard-only, then keyboard-mixed, then the base key. For example, multiplayer
        // with every player on keyboard and both ids set uses multiplayerStringTableId.
        string key = StringTableId;

        if
        (
             !string.IsNullOrEmpty(keyboardMixedId)
             && ControllerSorter.AreAnyPlayersUsing(ControllerText.ControllerGlyphType.KeyboardMouse)
             && !ControllerSorter.AreAllPlayersUsing(ControllerText.ControllerGlyphType.KeyboardMouse)
        )
            key = keyboardMixedId;
        if (!string.IsNullOrEmpty(keyboardOnlyId) && ControllerSorter.AreAllPlayersUsing(ControllerText.ControllerGlyphType.KeyboardMouse))
            key = keyboardOnlyId;

        if (!string.IsNullOrEmpty(multiplayerStringTableId) && BaseMultiplayerManager.isMultiplayer)
            key = multiplayerStringTableId;

        if (!string.IsNullOrEmpty(singleJoyConOnlyId) && ControllerSorter.AreAllPlayersUsing(ControllerText.ControllerGlyphType.SingleJoycon))
            key = singleJoyConOnlyId;

        string sortedText;

        // Unlocalized text either goes through the transfer lookup, which uses StringTableId and
        // ignores the chosen variant, or shows the key itself as literal text.
        if (!dontLocalize)
        {
            if (string.IsNullOrEmpty(key))
                Debug.LogWarning(this + " has an empty string table key", this);

            sortedText = LocalizationManager.GetLocalizedValue(key, text);
        }
        else if (specialCaseTransfer)
            sortedText = LocalizationManager.GetTransferedText(StringTableId, text);
        else
            sortedText = key;

        // Control-icon tags are filled in after localization, so they must survive in the
        // translated string.
        if (hasControlIcon)
            sortedText = ControllerText.FillInTags(sortedText);

        text.text = sortedText;
    }

    private void OnEnable()
    {
        // Skips the enable that comes before Start; Start calls this again once hasStarted is
        // true.
        if (!hasStarted)
            return;

        ControllerSorter.onRefreshGlyphs += OnControllerGlyphChange;
        LocalizationManager.onChangeLanguage += OnChangeLanguage;
        Refresh();
    }

    private void OnDisable()
    {
        ControllerSorter.onRefreshGlyphs -= OnControllerGlyphChange;
        LocalizationManager.onChangeLanguage -= OnChangeLanguage;
    }

    public void OnChangeLanguage()
    {
        Refresh();
    }

    public void OnControllerGlyphChange()
    {
        // Text without control icons ignores glyph changes, since its contents can't differ.
        if (hasControlIcon)
            Refresh();
    }

    public void ChangeText(string stringTableId)
    {
        // An unchanged id returns without a refresh.
        if (StringTableId == stringTableId)
            return;

        StringTableId = stringTableId;
        Refresh();
    }

    /// <summary>
    /// This overload always refreshes. Optional ids left out are reset to null, which clears any
    /// earlier alternates.
    /// </summary>
    public void ChangeText(string stringTableId, bool hasControlIcon, bool dontLocalize, string keyboardOnlyId = null, string singleJoyConOnlyId = null, string keyboardMixedId = null)
    {
        this.hasControlIcon = hasControlIcon;
        this.dontLocalize = dontLocalize;
        this.keyboardOnlyId = keyboardOnlyId;
        this.keyboardMixedId = keyboardMixedId;
        this.singleJoyConOnlyId = singleJoyConOnlyId;
        StringTableId = stringTableId;
        Refresh();
    }
}
