using UnityEngine;
using TMPro;

// controls when notification for each goal happens
public class GoalPopUp : MonoBehaviour {

    Animator myAnimator;
    private string triggerParamFirstAward = "ShowGoalPopUp";
    private string triggerParamReaward = "ShowGoalPopUpReaward";
    private string triggerParamNewGoal = "NewChecklistItem";

    public TextMeshPro textField;

    public GameObject normalScrap;
    public GameObject extraChallengeScrap;

    public LocalizedText newChecklistItemTextField;
    // set up for general checklist update not specifically tied to a goal
    public string newItemTextKey;                // used when a new item is added
    public string newListItemTextKey;            // used when a while new list arrives (after havesters install)
    private const string newExtraPagesTextKey = "NEWTODO_EXTRAPAGES"; //  appears when we have extra goals that don't fit in the current view

    // set in parents levle to ensure notificaiton animation is not triggered too early
    [HideInInspector]
    public bool isReady = false;

    void Start () {
        myAnimator = GetComponent<Animator>();
    }


    void Update () {

        if (isReady) {
            GoalManager gm = GoalManager.instance;

            // goals can happen (when they are complete) at any time
            Goal goal = gm.GetGoalAwaitingPopUp();
            if (goal != null) {
                PopUp(goal);
                // A completed goal takes precedence. Any pending checklist notice waits for a
                // later frame once isReady is set again.
                return;
            }

            // check to see if we should show a notification that we got access to a new goal
            if (gm.newGoalNotificationRequested) {

                myAnimator.SetTrigger(triggerParamNewGoal);

                // change text based on exapian the media is text not specifci to a goal but the checklist itself
                if (gm.newNotificationIsFullList) {
                    newChecklistItemTextField.ChangeText(newListItemTextKey);
                    // Reset so the next request falls back to the single-item text unless flagged
                    // again.
                    gm.newNotificationIsFullList = false;
                } else if (gm.newNotificationIsExtraGoalPages) {
                    newChecklistItemTextField.ChangeText(newExtraPagesTextKey);
                    gm.newNotificationIsExtraGoalPages = false;

                } else {
                    newChecklistItemTextField.ChangeText(newItemTextKey);
                }

                gm.newGoalNotificationRequested = false;
                // Clearing the flag means one notice per ready signal. The parent must set isReady
                // again before another goal or checklist notice can play.
                isReady = false;
            }

        }
    }

    void PopUp(Goal goal) {

        string trigger = triggerParamFirstAward;
        if (goal.popUpShouldBeReaward) {
            trigger = triggerParamReaward;
        }

        // bonus goals and normal goals look different
        if (goal.goalInfo.isExtraChallenge) {
            // Exactly one scrap is active, so the previous goal's look never lingers.
            normalScrap.SetActive(false);
            extraChallengeScrap.SetActive(true);
        } else {
            normalScrap.SetActive(true);
            extraChallengeScrap.SetActive(false);
        }
        
        myAnimator.SetTrigger(trigger);
        goal.isWaitingForPopUp = false;
        isReady = false;

        textField.text = LocalizationManager.GetTransferedText(goal.popUpString, textField);
        // Rebuilds the text mesh immediately instead of waiting for TextMeshPro's own update.
        textField.ForceMeshUpdate();

    }
}
