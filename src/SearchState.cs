/*
 * Sends the person to where the goose is assumed to be after it honked while unseen, looking
 * around on the way, until the goose is seen again or the spot turns out empty. Coming within 0.2
 * of that spot or getting stuck marks the goose location unknown, which IsStillDesired turns into
 * leaving the state. While fully seated with a custom head-check clip, a single sitting head-check
 * reaction is requested first.
 */
using UnityEngine;

public class SearchState : IHumanState
{
    //A state that represents the brain having realized that they lost track of the goose.
    public Brain brain;
    public bool isDesired { get; set; }
    bool hasDoneHeadCheck = false;

    public SearchState(Brain useThisBrain)
    {
        brain = useThisBrain;
    }
    public void Enter()
    {
        brain.does.SetUrgent(false);
        brain.punctuates.SetPunctuation(PunctuationMap.questionMark, false);

    }

    public void Exit()
    {
        brain.punctuates.ClearPunctuation();
    }

    public bool CheckIfDesired()
    {
        // Seeing the goose also clears isDesired, so a pending search is dropped.
        if (brain.knows.closestKnowsGoose.isSeen)
        {
            isDesired = false;
            return false;
        } 
        else
        {
            KnowsGoose relevantKnowsGoose = brain.knows.closestKnowsGoose;
            if(relevantKnowsGoose.justHonked && !relevantKnowsGoose.isSeen)
            {
                // Each new honk while unseen allows a fresh head check.
                hasDoneHeadCheck = false;
                return true;
            }
        }
        return false;
    }

    public bool IsStillDesired()
    {
        if(brain.knows.closestKnowsGoose.isSeen)
        {
            if(brain.logVerbose)
            {
                Debug.Log(brain.folk + " goose search state: i can see the goose", brain);
            }
            return false;
        }
        if(brain.knows.closestKnowsGoose.locationUnknown)
        {
            if (brain.logVerbose)
            {
                Debug.Log(brain.folk + " goose search state: i have lost the goose", brain);
            }
            return false;
        }

        return true;
    }

    public void Update()
    {
        if (brain.body.sitter.isCompletelySeated && !hasDoneHeadCheck && brain.body.sitter.sitDownJobGroup.customReactionSet != null && brain.body.sitter.sitDownJobGroup.customReactionSet.reactionSittingHeadCheck.clip != null)
        {
            brain.brainStates.reactionSittingHeadCheck.isDesired = true;
            hasDoneHeadCheck = true;
            return;
        }

        brain.brainStates.honkSuspiciousState.LookForSuspiciousThing(brain.knows.closestKnowsGoose.assumedPosition);
        Vector3 searchPosition = brain.knows.closestKnowsGoose.assumedPosition;
        // Gaze is aimed 0.2 above the spot, and only when the spot lies within 90 of the facing
        // direction.
        if(brain.senses.IsInFrontOfMe(searchPosition, 90))
        {
            brain.body.looker.focusOnPosition.request(brain.knows.closestKnowsGoose.assumedPosition + Vector3.up * 0.2f);
        }
        brain.SetTarget(searchPosition);
        // Only horizontal distance counts: a sqrMag below 0.2 squared, which is 0.04, means within
        // 0.2 units of the spot.
        Vector3 difference = brain.transform.position - brain.knows.closestKnowsGoose.assumedPosition;
        difference.y = 0;
        float sqrMag = difference.sqrMagnitude;
        float distance = 0.2f;
        if(sqrMag < distance * distance)
        {
            brain.knows.closestKnowsGoose.BecomeLocationUnknown();
        }

        if (brain.body.grease.stuck)
        {
            brain.knows.closestKnowsGoose.BecomeLocationUnknown();
            Debug.Log(brain + " giving up on goose from search state because I am stuck");
        }
    }

}
