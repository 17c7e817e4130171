/*
 * Shows one action's localized label and the glyphs bound to it on the controller that
 * ControllerSorter picks for diagrams.
 */
using UnityEngine;

public class KeyboardMouseDiagramAction : MonoBehaviour
{
    [SerializeField]
    private string actionTag;
    [SerializeField]
    private LocalizedText labelText;

    [SerializeField]
    private LocalizedText glyphText;

    private int actionId;

    private void Awake()
    {
        // actionTag must be a key of actionTagTable; the label text is set only here, and Refresh
        // only refreshes it.
        actionId = ControllerText.actionTagTable[actionTag];

        labelText.ChangeText(ControllerText.actionLocStringTable[actionId]);

        Refresh();
    }

    public void Refresh()
    {
        labelText.Refresh();

        PlayerControlDetails bestControl = ControllerSorter.bestControllerForDiagram;

        string[] glyphList = ControllerText.GetGlyphsForAction(actionId, false, bestControl.activeController, bestControl.player);

        // A null glyph list leaves the glyph text empty. Blank entries are skipped, and a comma
        // goes before the second glyph only when neither of the first two carries the glyph-font
        // tag, so ["A", "B"] without tags becomes "A,B".
        string text = "";
        if (glyphList != null)
        {

            for (int i = 0; i < glyphList.Length; i++)
            {
                //if we're printing the second string and the first and second strings don't have a color tag (which means they are both mouse glyphs)
                if (i == 1 && !glyphList[0].Contains(ControllerText.GlyphFontOpenTag) && !glyphList[1].Contains(ControllerText.GlyphFontOpenTag))
                {
                    text += ",";
                }

                if (!string.IsNullOrWhiteSpace(glyphList[i]))
                {
                    text += glyphList[i];
                }

            }

        }
        glyphText.ChangeText(text);

    }
}
