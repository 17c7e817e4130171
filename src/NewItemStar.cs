/*
 * Shows a star character beside a goal's line in a goal list text, and hides it when there is no
 * goal or the goal is hidden. On enable it pads the star text with one newline per line above the
 * goal.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class NewItemStar : MonoBehaviour {
	public Goal goal;
	public TMP_Text goalListText;
	public TMP_Text starText;
	public string starCharacter;

	private void Refresh() {
		if(goal == null) {
			starText.enabled = false;
			return;
		}
		if(goal.hidden) {
			starText.enabled = false;
			return;
		}
		starText.enabled = true;

		int lineNumber = GetLineNumber(goal.popUpString, goalListText);
		starText.text = new string('\n', lineNumber) + starCharacter;
	}

	public static int GetLineNumber(string span, TMP_Text tmpText) {
		// Forces a layout pass so textInfo matches the current text. The index found in the
		// tag-stripped parsed text then looks up that character's line.
		tmpText.ForceMeshUpdate();
		string text = tmpText.GetParsedText();
		int position = text.IndexOf(span);
		if(position < 0) {
			Debug.LogWarning("star text span not found: " + span + " from text: " + text);
			return 0;
		} else {
			return tmpText.textInfo.characterInfo[position].lineNumber;
		}
	}

	private void OnEnable() {
		Refresh();
	}
}
