/*
 * Holds per-controller glyph strings in a ScriptableObject asset and turns button identifiers into
 * tagged text. GetControllerStrings picks one ControllerStrings set for a glyph type, its
 * GetString picks the field for a button type, and TaggedString wraps the result between
 * openingTag and closingTag. Keyboard keys are found by a linear search of keyboardStrings, mouse
 * buttons by their input name, and per-controller special cases by a case-insensitive element
 * name. When nothing matches, the lookups return an untagged empty string or null, so callers
 * don't get a bare pair of tags.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ControllerGlyphSet", menuName = "GooseData/ControllerGlyphSet", order =  1)]
public class ControllerGlyphSet : ScriptableObject
{
    /// <summary>
    /// One controller family's glyph text for each button and stick direction, plus name-keyed
    /// special cases that CheckForSpecialCaseGlyph searches separately.
    /// </summary>
    [System.Serializable]
    public struct ControllerStrings
    {
        public string faceLeft;
        public string faceRight;
        public string faceUp;
        public string faceDown;
        public string triggerLeft;
        public string triggerRight;

        public string start;
        public string select;

        public string dpadLeft;
        public string dpadRight;
        public string dpadUp;
        public string dpadDown;

        public string shoulderLeft;
        public string shoulderRight;

        public string stickLeftButton;
        public string stickLeft;
        public string stickLeftUp;
        public string stickLeftDown;
        public string stickLeftLeft;
        public string stickLeftRight;

        public string stickRightButton;
        public string stickRight;
        public string stickRightUp;
        public string stickRightDown;
        public string stickRightLeft;
        public string stickRightRight;

        /// <summary>
        /// Must be non-null for CheckForSpecialCaseGlyph, which reads its Length; an empty array
        /// means no special cases.
        /// </summary>
        public SpecialCaseGlyph[] specialCases;


        /// <summary>
        /// Maps a ButtonType to its field through a chain of equality checks. YPos/YNeg/XNeg/XPos
        /// map to up/down/left/right, and any type not listed falls through to an empty string,
        /// which GetGlyph treats as missing.
        /// </summary>
        public string GetString(ControllerText.ButtonType buttonType)
        {
            if (buttonType == ControllerText.ButtonType.FaceDown) return faceDown;
            if (buttonType == ControllerText.ButtonType.FaceUp) return faceUp;
            if (buttonType == ControllerText.ButtonType.FaceLeft) return faceLeft;
            if (buttonType == ControllerText.ButtonType.FaceRight) return faceRight;

            if (buttonType == ControllerText.ButtonType.DpadDown) return dpadDown;
            if (buttonType == ControllerText.ButtonType.DpadUp) return dpadUp;
            if (buttonType == ControllerText.ButtonType.DpadLeft) return dpadLeft;
            if (buttonType == ControllerText.ButtonType.DpadRight) return dpadRight;

            if (buttonType == ControllerText.ButtonType.TriggerLeft) return triggerLeft;
            if (buttonType == ControllerText.ButtonType.TriggerRight) return triggerRight;

            if (buttonType == ControllerText.ButtonType.ShoulderLeft) return shoulderLeft;
            if (buttonType == ControllerText.ButtonType.ShoulderRight) return shoulderRight;

            if (buttonType == ControllerText.ButtonType.Start) return start;
            if (buttonType == ControllerText.ButtonType.Select) return select;

            if (buttonType == ControllerText.ButtonType.LeftStickYPos) return stickLeftUp;
            if (buttonType == ControllerText.ButtonType.LeftStickYNeg) return stickLeftDown;
            if (buttonType == ControllerText.ButtonType.LeftStickXNeg) return stickLeftLeft;
            if (buttonType == ControllerText.ButtonType.LeftStickXPos) return stickLeftRight;

            if (buttonType == ControllerText.ButtonType.RightStickYPos) return stickRightUp;
            if (buttonType == ControllerText.ButtonType.RightStickYNeg) return stickRightDown;
            if (buttonType == ControllerText.ButtonType.RightStickXNeg) return stickRightLeft;
            if (buttonType == ControllerText.ButtonType.RightStickXPos) return stickRightRight;

            if (buttonType == ControllerText.ButtonType.LeftStickButton) return stickLeftButton;
            if (buttonType == ControllerText.ButtonType.RightStickButton) return stickRightButton;
            if (buttonType == ControllerText.ButtonType.RightStick) return stickRight;
            if (buttonType == ControllerText.ButtonType.LeftStick) return stickLeft;

            return "";
        }
    }

    /// <summary>
    /// Links one Rewired keyboard key code to the glyph character that GetKeyboardGlyph returns for
    /// it.
    /// </summary>
    [System.Serializable]
    public struct KeyboardGlyphMapping
    {
        public string name;
        public Rewired.KeyboardKeyCode keyCode;
        public string glyphCharacter;
    }

    [System.Serializable]
    public struct MouseStrings
    {
        public string leftButton;
        public string rightButton;
        public string middleButton;
    }

    /// <summary>
    /// Pairs an input element name, compared without regard to case, with the glyph returned for
    /// it.
    /// </summary>
    [System.Serializable]
    public struct SpecialCaseGlyph
    {
        public string buttonName;
        public string buttonGlyph;
    }

    /// <summary>
    /// TaggedString wraps every found glyph in these; with "[" and "]", a glyph "A" becomes "[A]".
    /// </summary>
    public string openingTag;
    public string closingTag;

    /// <summary>
    /// xboxStrings is also the fallback set for NotSet, Xbox360, KeyboardMouse and any unlisted
    /// glyph type.
    /// </summary>
    [SerializeField] public ControllerStrings xboxStrings;
    [SerializeField] public ControllerStrings xboxOneStrings;
    [SerializeField] public ControllerStrings ps4Strings;
    [SerializeField] public ControllerStrings switchStrings;
    [SerializeField] public ControllerStrings singleJoyconStrings;
    [SerializeField] public KeyboardGlyphMapping[] keyboardStrings;
    [SerializeField] public MouseStrings mouseStrings;

    /// <summary>
    /// Returns the first entry whose key code matches, tagged even if its glyph is empty. With no
    /// match it returns an untagged empty string.
    /// </summary>
    public string GetKeyboardGlyph(Rewired.KeyboardKeyCode keyCode)
    {
        for (int i = 0; i < keyboardStrings.Length; ++i)
        {
            if (keyboardStrings[i].keyCode == keyCode) return TaggedString(keyboardStrings[i].glyphCharacter);
        }
        return "";
    }

    ///<summary> Input Name should be something like Button 0, Button 1, etc</summary>
    public string GetMouseGlyph(string mouseButtonName)
    {
        string result = "";
        switch (mouseButtonName)
        {
            case "Button 0":
                result = mouseStrings.leftButton;
                break;
            case "Button 1":
                result = mouseStrings.rightButton;
                break;
            case "Button 2":
                result = mouseStrings.middleButton;
                break;
        }
        // Unknown names return "". A blank or null configured string is returned as it is,
        // untagged. "Button 1" with rightButton "R" yields openingTag + "R" + closingTag.
        if (string.IsNullOrWhiteSpace(result)) return result;
        return TaggedString(result);
    }

    public string GetGlyph(ControllerText.ControllerGlyphType controllerType, ControllerText.ButtonType buttonType, bool useFallbackString = false)
    {
        ControllerStrings controllerStrings = GetControllerStrings(controllerType);
        // A blank entry yields "", or with useFallbackString the upper-cased enum name, so DpadUp
        // becomes "DPADUP". Fallback text is not wrapped in tags.
        if( string.IsNullOrWhiteSpace(controllerStrings.GetString(buttonType)) ) {
            if ( useFallbackString ) return buttonType.ToString().ToUpper();
            else return "";
        }
        return TaggedString(controllerStrings.GetString(buttonType));
    }

    public string CheckForSpecialCaseGlyph(ControllerText.ControllerGlyphType controllerType, string elementName)
    {
        ControllerStrings controllerStrings = GetControllerStrings(controllerType);
        // Returns null rather than "" when nothing matches, so a caller can tell "no special case"
        // from a found glyph. The comparison ignores case, so "button a" matches "Button A".
        if (controllerStrings.specialCases.Length == 0) return null;
        for (int i = 0; i < controllerStrings.specialCases.Length; ++i)
        {
            if (string.Compare(elementName, controllerStrings.specialCases[i].buttonName, true) == 0) 
            return TaggedString(controllerStrings.specialCases[i].buttonGlyph);
        }
        return null;
    }

    /// <summary>
    /// Plain concatenation; a null tag adds nothing, because C# string + null yields the other
    /// operand.
    /// </summary>
    string TaggedString(string baseString)
    {
        return openingTag + baseString + closingTag;
    }

    /// <summary>
    /// Only Switch, SingleJoycon, PS4 and XboxOne have their own sets. KeyboardMouse logs a warning
    /// and, like NotSet, Xbox360 and any other value, falls through to xboxStrings.
    /// </summary>
    ControllerStrings GetControllerStrings(ControllerText.ControllerGlyphType controllerType)
    {
        switch (controllerType)
        {
            case ControllerText.ControllerGlyphType.Switch:
                return switchStrings;
            case ControllerText.ControllerGlyphType.SingleJoycon:
                return singleJoyconStrings;
            case ControllerText.ControllerGlyphType.PS4:
                return ps4Strings;
            case ControllerText.ControllerGlyphType.XboxOne:
                return xboxOneStrings;
            case ControllerText.ControllerGlyphType.KeyboardMouse:
                Debug.LogWarning("keyboard shouldn't use controller strings, using xbox as fallback");
                break;
            case ControllerText.ControllerGlyphType.NotSet:
                break;
            case ControllerText.ControllerGlyphType.Xbox360:
                break;
        }
        return xboxStrings;
    }
}
