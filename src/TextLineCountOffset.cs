/*
 * On each enable, places the text at its original local position plus one twoLineOffset for each
 * line after the first, for texts of up to three lines.
 */
using TMPro;
using UnityEngine;

public class TextLineCountOffset : MonoBehaviour
{
    public TextMeshPro text;
    public Vector3 twoLineOffset;

    [HideInInspector]
    Vector3 originalPosition;
    bool initialized;

    /// <summary>
    /// The position is captured only once, so repeated enables never add offsets on top of earlier
    /// ones.
    /// </summary>
    void Initialize()
	{
        this.originalPosition = text.transform.localPosition;
        initialized = true;
	}

    public void OnEnable()
    {
        if (!initialized)
        {
            Initialize();
        }

        // GetTextInfo lays out the current text to count its lines. A count of 0 or more than 3
        // matches no case, so the position is left unchanged.
        var lineCount = text.GetTextInfo(text.text).lineCount;

        if (lineCount == 1)
        {
            text.transform.localPosition = originalPosition;
            return;
        }

        if (lineCount == 2)
        {
            text.transform.localPosition = originalPosition + twoLineOffset;
            return;
        }

        if (lineCount == 3)
        {
            // For example, three lines with an offset of (0, 0.5, 0) give the original position
            // plus (0, 1, 0).
            text.transform.localPosition = originalPosition + twoLineOffset * 2;
            return;
        }
    }
}
