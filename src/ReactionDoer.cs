/*
 * Plays one reaction clip at a time for a brain, driven by a Request before each Update. Update
 * pushes the clip to the reaction performer group, restarts the timer and reaction switches
 * whenever the clip changes, and sets finished once the clip's duration has passed. An Update
 * without a request ends the reaction and restores IK.
 */
using UnityEngine;

/** JobDoer, but for reactions. This is all around a LOT more simple. */
public class ReactionDoer {
    private Brain brain;
    private bool requested = false;
    private ReactionSet.ReactionParts requestedParts;
    private ReactionSet.ReactionParts currentParts;
    private bool isReacting = false;
    private float timeStarted;
    /// <summary>
    /// Cleared at the start of every Update, so it reads true only after an Update in which a
    /// requested reaction had outlived its duration.
    /// </summary>
    public bool finished = false;
    public bool dontIK;

    public ReactionDoer (Brain useThisBrain, Jukebox jukebox) {
        brain = useThisBrain; 
        brain.reactionPerformerGroup.Initialize(jukebox);
    }

    public void Request(ReactionSet.ReactionParts parts) {
        requested = true;
        requestedParts = parts;
    }

    public void SetIKOverride(bool overrideValue) {
        if (isReacting) {
            dontIK = overrideValue;
        }
    }

    public void Update() {
        finished = false;
        if (requested) {
            if (isReacting == false) {
                timeStarted = Time.time;
                isReacting = true;
            }
            brain.reactionPerformerGroup.Request(requestedParts.clip);
            // Re-requesting the same clip keeps the timer; with duration 1.5, finished is set on
            // every requested frame once more than 1.5 s have passed.
            if (currentParts.clip != requestedParts.clip) {
                currentParts = requestedParts;
                dontIK = requestedParts.dontIK;
                timeStarted = Time.time;
                ClearReactionSwitches();
            }
            float timePassed = Time.time - timeStarted;
            if (currentParts.duration - timePassed < 0) 
            {
                finished = true;
                dontIK = false;
                brain.punctuates.ClearAnimationEventOveriddes();
                ClearReactionSwitches();
            }
            requested = false;
        } else {
            currentParts.clip = null;
            if (isReacting == true) {
                dontIK = false;
                isReacting = false;
                ClearReactionSwitches();
            }
        }
        brain.reactionPerformerGroup.Update();
    }

    public void UseReactionSwitch(AnimationEvent animationEvent) {
        // Only events from the requested clip are forwarded, passing the event's integer to each
        // reaction switch of the brain's personality.
        if (animationEvent.animatorClipInfo.clip == requestedParts.clip) {
            foreach (ReactionSwitch reactSwitch in brain.specificPerson.personalityDifferences.reactionSwitches) {
                reactSwitch.OnUseSwitch(animationEvent.intParameter, brain);
            }
        }
    }

    private void ClearReactionSwitches () {
        foreach (ReactionSwitch reactSwitch in brain.specificPerson.personalityDifferences.reactionSwitches) {
            reactSwitch.OnReactionEnd(brain);
        }
    }
}
