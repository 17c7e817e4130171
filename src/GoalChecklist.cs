/*
 * Builds one area's to-do list as TextMeshPro rich text and places strikethrough objects over the
 * spans of each goal and sub-goal. A rebuild runs Clear, then AddItem or AddItemAsMystery for each
 * goal, then FinishOff; Clear must come first because it is where text is fetched. Strikethrough
 * objects are passed in by ref from the Goal, created once and reused on later rebuilds, and only
 * their spanString is updated, so a language change re-targets them. Goals that should be stamped
 * are handed to goalStamper.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

public class GoalChecklist : MonoBehaviour
{
    TextMeshPro text;
    public GameObject strikeThroughPrefab;
    public NewItemStar newItemStar;
    public GoalStamper goalStamper;

    /// <summary>
    /// Stays false until the first Clear; AddItem and AddItemAsMystery use text without checking
    /// it.
    /// </summary>
    bool initialized;

    public const string goalHiddenTextKey = "GOAL_MYSTERY";

    public LocalizedText timerTextField;

    public struct StrikeThroughObjects
    {
        public GameObject mainStrikeThrough;
        public GameObject[] subGoalStrikethroughs;

        public StrikeThroughObjects(GameObject mainStrikeThrough)
        {
            this.mainStrikeThrough = mainStrikeThrough;
            subGoalStrikethroughs = new GameObject[0];
        }
    }

    void Initialize()
    {
        text = GetComponent<TextMeshPro>();
        initialized = true;
    }

    /// <summary>
    /// Returns the start of every non-overlapping occurrence of value, resuming the scan at the end
    /// of each match; for example, "a~~b~~" gives [1, 4]. An empty value logs an error and returns
    /// null.
    /// </summary>
    public static List<int> AllIndexesOf(string str, string value) 
    {
        if (string.IsNullOrEmpty(value)) 
        {
            Debug.LogError("this string should not be empty");
            return null;
        }
        List<int> indexes = new List<int>();
        int index = 0;
        
        while(true)
        {
            index = str.IndexOf(value, index);
            if (index == -1)
            {
                return indexes;
            }
            indexes.Add(index);
            index += value.Length;
        }
        
    }

    public void Clear()
    {
        if(!initialized)
        {
            Initialize();
        }

        string blank = "";

        goalStamper.Clear();

        text.text = blank;
    }

    public void FinishOff()
    {
        // Runs once over the whole built text, after all items have been appended.
        text.text = LocalizationManager.GetTransferedText(text.text, text);
        goalStamper.Refresh();
    }
    public void AddItemAsMystery( GoalInfo goalInfo, ref Strikethrough strikeThroughElement, ref Strikethrough[] subGoalStrikethroughs)
    {
        text.text += GoalMenu.instance.toDoListDotPoint;
        text.text += LocalizationManager.GetLocalizedValue(goalHiddenTextKey) + GoalMenu.instance.toDoListCloseTag + "\n" ;
    }
    
    public void AddItem(Goal goal, ref Strikethrough strikeThroughElement, ref Strikethrough[] subGoalStrikethroughs)
    {
        GoalInfo goalInfo = goal.goalInfo;

        // Each goal that starts hidden outside the Finale overwrites newItemStar.goal, so the last
        // such goal added to this checklist is kept.
        if(goalInfo.startsHidden && goalInfo.goalList != GoalListArea.Finale)
        {
            newItemStar.goal = goal; 
        }

        // forceLoadAllStamps stamps every listed goal regardless of ShouldBeStamped.
        if(goal.ShouldBeStamped() || goalStamper.forceLoadAllStamps)
        {
            goalStamper.AddGoal(goal);
        }

        string mainLocalizedText = LocalizationManager.GetLocalizedValue(goalInfo.stringTableKey);
        text.text += GoalMenu.instance.toDoListDotPoint;
        text.text += mainLocalizedText;
        // Each goal with a timing text overwrites timerTextField, so the last such goal in the
        // list is the one shown.
        if(goal.getGoalTimingText != null)
        {
            string goalTimeText = goal.getGoalTimingText.Invoke();
            timerTextField.ChangeText(goalTimeText);
        }
        
        // Rich-text tags are stripped so that spanString matches the visible characters. The lazy
        // .*? removes each tag separately instead of everything between the first < and the last
        // >.
        string spanString = System.Text.RegularExpressions.Regex.Replace(mainLocalizedText, "<.*?>", "");

        text.text += GoalMenu.instance.toDoListCloseTag+ "\n" ;

        // Created only on the first build for this goal; the Goal keeps the reference through ref.
        if(strikeThroughElement == null)
        {
            //strikethrough element
            strikeThroughElement = CreateSpanStrikethrough(strikeThroughPrefab, transform, spanString, goalInfo.stringTableKey+" strikethrough");
        }
        strikeThroughElement.spanString = spanString;

        
        if(goalInfo.stringTableKeyExtra != null)
        {
            text.text += GoalMenu.instance.extraOpeningBracketAndTag;
            string localizedTextExtra      = LocalizationManager.GetLocalizedValue(goalInfo.stringTableKeyExtra);
            // ~~ marks both the start and the end of each sub-goal span, so the markers are read
            // in pairs.
            List<int> subGoalStartPoints = AllIndexesOf(localizedTextExtra, "~~");
            string textToInsert = localizedTextExtra.Replace("~~", "");

            for(int i = 0; i < subGoalStartPoints.Count; i++ )
            { 
                // Each earlier marker removed shifts later positions left by its 2 characters. For
                // example, "~~ab~~ ~~c~~" gives 0,4,7,10, which becomes 0,2,3,4, so the pairs cut
                // "ab" and "c" from "ab c".
                subGoalStartPoints[i] -= i * 2;   
            }
            // Integer division drops an unpaired last marker from the array size. The loop below
            // skips it as well.
            int numOfSubGoals = subGoalStartPoints.Count / 2;

            // The array is sized only on the first build; later builds reuse it whatever the
            // marker count.
            if(subGoalStrikethroughs == null)
            {
                subGoalStrikethroughs = new Strikethrough[numOfSubGoals];
            }

            for(int i = 0; i + 1 < subGoalStartPoints.Count; i += 2)
            {
                int subGoalStart      = subGoalStartPoints[i];
                int subGoalLength     = subGoalStartPoints[i+1] - subGoalStart;
                string subGoalSpanString  = textToInsert.Substring(subGoalStart, subGoalLength);
                
                if(i/2 >= subGoalStrikethroughs.Length )
                {
                    //we do this to allow a greater number of crosses in the text than there are actual subgoals
                    Debug.LogWarning("poorly formatted strikethrough string in: " + goalInfo.stringTableKeyExtra);
                    break;
                }

                if(subGoalStrikethroughs[i/2] == null)
                {
                   // Sub-goal i/2 takes its object name and events from the matching entry of
                   // subGoalNames, so the marker pairs must follow that order.
                   subGoalStrikethroughs[i/2] = CreateSpanStrikethrough(
                        strikeThroughPrefab, transform, subGoalSpanString, goalInfo.subGoalNames[i/2]);
                    subGoalStrikethroughs[i/2].AddSubGoalEvents(goalInfo.subGoalNames[i/2]);
                }
                subGoalStrikethroughs[i/2].spanString = subGoalSpanString;
            }

            text.text += textToInsert;
            text.text += GoalMenu.instance.extraClosingBracketAndTag;
            text.text += "\n" ;
        }

    }

    public static Strikethrough CreateSpanStrikethrough(GameObject prefab, Transform parent, string spanString, string name)
    {
        // The instance is parented under this checklist, named, and given its spanString before
        // the Strikethrough component is returned.
        GameObject newStrikeThroughGameObject = Instantiate(prefab, parent);
        newStrikeThroughGameObject.name = name;
        newStrikeThroughGameObject.GetComponent<Strikethrough>().spanString = spanString;
        return newStrikeThroughGameObject.GetComponent<Strikethrough>();
    }
}
