/*
 * Draws line objects across a TMP text on this object or one of its parents. The lines cover
 * either one substring (Span) or the whole text (Full). Refresh finds the first and last
 * characters, PositionLine splits that range into one line per text row, and PositionSingleLine
 * places each line and records its target width. LateUpdate rescales the widths every frame for
 * the draw-in effect and runs Refresh whenever it is flagged. Named SwitchEventManager events show
 * and hide the object, and a retired one stays visible until Reset.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Strikethrough : MonoBehaviour
{
    public StrikethroughStyleSet styleSet;

    [Header("style")]
    public StrikethroughUseCase useCase;
    public StrikethroughMode strikethroughMode;

    [Header("runtime settings")]
    public string spanString;

    /// <summary>
    /// Once Retire sets this, Award and Unaward stop changing the active state until Reset clears
    /// it.
    /// </summary>
    bool retired;

    [HideInInspector]
    public GameObject[] strikethroughLines;
    float[] desiredWidths;

    /// <summary>
    /// Converts a width in text units into an x scale, so a span 20 units wide gives a scale of 2.
    /// </summary>
    public const float meshWidth = 10f;

    public float drawInScalar = 1f;

    public bool refreshEveryFrame;
    /// <summary>
    /// LateUpdate consumes this flag after running one Refresh.
    /// </summary>
    public bool refreshNextFrame;

    public enum StrikethroughMode
    {
        Span,
        Full
    }

    #region drawer subscription
    public void AddSubGoalEvents(string subGoalName)
	{
        // Each event name is a fixed prefix joined to the sub-goal name. One object can be
        // subscribed to any number of sub-goals.
        SwitchEventManager.AddListener("awardSubGoal-" + subGoalName, Award);
        SwitchEventManager.AddListener("retireSubGoal-" + subGoalName, Retire);
        SwitchEventManager.AddListener("unawardSubGoal-" + subGoalName, Unaward);
    }

    public void Award()
    {
        if (!retired)
        {
            gameObject.SetActive(true);
        }
    }

    public void Unaward()
    {
        if (!retired)
        {
            gameObject.SetActive(false);
        }
    }

    public void Retire()
    {
        // Shows the object and locks it, so later award or unaward events cannot hide it.
        gameObject.SetActive(true);
        retired = true;
    }

    public void Reset()
    {
        // Clearing retired first lets Unaward actually hide the object.
        retired = false;
        Unaward();
    }
    #endregion
    private void OnEnable()
	{
        // Layout is deferred to LateUpdate so the text can be measured after enabling.
        refreshNextFrame = true;
    }

    private void LateUpdate()
    {
        for (int i = 0; i < strikethroughLines.Length; i++)
        {
            var gm = strikethroughLines[i];
            var width = desiredWidths[i];
            // This scale overwrites the x scale that PositionSingleLine set. The final width on
            // screen is the stored width times this line's draw-in fraction.
            var lp = Mathf.Clamp(drawInScalar * strikethroughLines.Length - i, 0, 1);

            gm.transform.localScale = new Vector3(width * lp, gm.transform.localScale.y, 1);
        }

        // Widths are applied before Refresh runs, so a refresh's new widths show from the next
        // LateUpdate.
        if (refreshEveryFrame || refreshNextFrame)
        {
            Refresh();
            refreshNextFrame = false;
        }
    }

    /// <summary>
    /// Each line is an empty holder placed at identity under this object, with a prefab instance as
    /// its child. The holder is what gets positioned and scaled.
    /// </summary>
    void InstantiateLines(int numberOfLines)
    {
        for (int i = 0; i < strikethroughLines.Length; i++)
        {
            Destroy(strikethroughLines[i]);
        }

        var prefab = styleSet.GetStrikethroughLinePrefab();
        strikethroughLines = new GameObject[numberOfLines];
        desiredWidths = new float[numberOfLines];
        for (int i = 0; i < strikethroughLines.Length; i++)
        {
            var g = new GameObject("line " + i);
            g.transform.parent = transform;
            g.transform.localPosition = Vector3.zero;
            g.transform.localRotation = Quaternion.identity;
            g.transform.localScale = Vector3.one;

            Instantiate(prefab, g.transform);
            strikethroughLines[i] = g;
        }
    }

    void Recolor()
    {
        // Takes the first TMP_Text on this object or its parents, inactive ones included, and
        // copies its colour into "_Color" on the first material of each line's renderer.
        var textMeshPro = GetComponentsInParent<TMP_Text>(true)[0];
        foreach (var g in strikethroughLines)
        {
            g.GetComponentInChildren<MeshRenderer>(true).materials[0].SetColor("_Color", textMeshPro.color);
        }
    }

    public void Refresh()
    {
        // Finds the first TMP_Text on this object or a parent, including inactive ones.
        var textMeshPro = GetComponentsInParent<TMP_Text>(true)[0];

        if (textMeshPro == null)
		{
            Debug.LogError("[Strikethrough] No text mesh pro component found on GO " + this.name + "'s parent, " + this.transform.parent.name);
		}

        // needed to update the renderingData
        textMeshPro.ForceMeshUpdate(true);

        // to find ourselves which bit of text to cover an underline over
        var textInfo = textMeshPro.textInfo;

        if (textMeshPro.text.Length < 1)
        {
            Debug.LogWarning("there is no text here for an underline to match");
        }

        // the eventual method that positions the line uses the strikethrough data to be able to restack lines for multiline
        int charStartDirect;
        int charFinalDirect;

        // Span mode strikes the first occurrence of spanString in the parsed text, with tags
        // stripped. For example, "milk" in "Buy milk" gives characters 4 through 7 inclusive.
        if (strikethroughMode == StrikethroughMode.Span)
        {
            var stringToStrike = spanString;

            // search for the character we want to strike
            // (if no strikethrough is found)
            var spanStart = textMeshPro.GetParsedText().IndexOf(stringToStrike);
            if (spanStart < 0)
            {
                Debug.LogWarning("span string not found in the text", this);
                return;
            }

            // work out the end character: the last character of the span
            var spanEnd = spanStart + stringToStrike.Length - 1;

            charStartDirect = spanStart;
            charFinalDirect = spanEnd;

        }
        else
        {
            // Full mode covers characters 0 to characterCount − 1. It gives up when the text has
            // no characters or when characterInfo is shorter than the count.
            charStartDirect = 0;
            if (textMeshPro.textInfo.characterCount < 1)
            {
                Debug.LogWarning("trying to set a strikethough for an empty string", this);
                return;
            }
            if (textMeshPro.textInfo.characterCount > textMeshPro.textInfo.characterInfo.Length )
            {
                Debug.LogWarning("Not enough character infos for these characters", this);
                return;
            }
            charFinalDirect = textMeshPro.textInfo.characterCount - 1;
        }


        var firstCharInfo = textInfo.characterInfo[charStartDirect];
        var finalCharInfo = textInfo.characterInfo[charFinalDirect];

        PositionLine(textInfo, firstCharInfo, finalCharInfo);

        // Recolouring after positioning means newly built lines also pick up the text colour.
        Recolor();
    }

    /// <summary>
    /// The line count is last.lineNumber − first.lineNumber + 1, so a span from row 1 to row 2
    /// needs two lines. The lines are rebuilt only when that count changes or no widths exist.
    /// Middle rows span their whole row, while the first row starts at the span's first character
    /// and the last row ends at its final character. The style depends on the use case and the
    /// current language.
    /// </summary>
    void PositionLine(TMP_TextInfo textInfo, TMP_CharacterInfo firstCharInfo, TMP_CharacterInfo finalCharInfo)
    {
        var style = styleSet.GetStyle(useCase);

        var numberOfLines = 1 + finalCharInfo.lineNumber - firstCharInfo.lineNumber;
        if (strikethroughLines.Length != numberOfLines || desiredWidths == null)
        {
            InstantiateLines(numberOfLines);
        }

        for (int i = 0; i < numberOfLines; i++)
        {

            var lineInfo = textInfo.lineInfo[i + firstCharInfo.lineNumber];
            var lineFirstCharIndex = lineInfo.firstCharacterIndex;
            var lineFinalCharIndex = lineInfo.lastCharacterIndex;

            TMP_CharacterInfo lineFirstChar = textInfo.characterInfo[lineFirstCharIndex];
            TMP_CharacterInfo lineFinalChar = textInfo.characterInfo[lineFinalCharIndex];

            if (i == 0)
            {
                lineFirstChar = firstCharInfo;
            }

            if (i == numberOfLines - 1)
            {
                lineFinalChar = finalCharInfo;
            }

            var strikethroughLine = strikethroughLines[i].transform;

            float desiredWidth;

            PositionSingleLine(style, strikethroughLine, lineFirstChar, lineFinalChar, out desiredWidth);

            desiredWidths[i] = desiredWidth;
        }
    }

    /// <summary>
    /// Resetting this object to zero position and unit scale lets the character coordinates serve
    /// directly as the lines' local positions.
    /// </summary>
    void PositionSingleLine(StrikethroughStyle style, Transform line, TMP_CharacterInfo firstCharInfo, TMP_CharacterInfo finalCharInfo, out float desiredWidth)
    {
        // detach the line - as we want to select the highest parent to be posisitoned by default
        base.transform.localPosition = Vector3.zero;
        base.transform.localScale = Vector3.one;

        // The line starts overDrawLeft before the first character's left edge, raised style.height
        // above that character's baseline.
        var lineOffset = new Vector3(firstCharInfo.topLeft.x - style.overDrawLeft, firstCharInfo.baseLine + style.height, 0);
        line.localPosition = lineOffset;

        // For example, a left edge of 0, a right edge of 40 and an overdraw of 2 on each side give
        // (42 − (−2)) / 10 = 4.4. The thickness comes from style.lineWidth.
        desiredWidth = (finalCharInfo.bottomRight.x + style.overDrawRight - ( firstCharInfo.topLeft.x - style.overDrawLeft )) / meshWidth;
        line.localScale = new Vector3(desiredWidth * drawInScalar, style.lineWidth, 1);

    }
}
