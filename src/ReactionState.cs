/*
 * Plays one named emotional reaction: it optionally drops what is held, turns toward a target or
 * the goose, then keeps requesting the reaction animation until the reaction doer reports
 * finished. Each instance registers itself on the brain and picks its clip through the chain of
 * fallbacks in parts. isDesired is never set true here, and AlwaysUpdate, run through
 * CheckIfDesired, makes that flag time out on its own.
 */
using UnityEngine;

public class ReactionState : IHumanState
{
    // A state representing a emotional animation that the brain wants to   playback
    public Brain brain;
    string animatorBool;
    public bool shouldDrop;
    public bool shouldLookAtGooseFirst;
    public bool shouldStareAtGoose;
    public bool giveUpIfCantSeeGoose;
    public Transform shouldStareAtThis;
    public Ideal imagineThis;
    private int punctuationId;
    private bool hasPunctuation;
    public KnowsGoose specificKnowsGoose;
    public ReactionSet.ReactionParts reactionOverride;
    public ReactionName reactionName;
    public bool isDesired { get; set; }

    /// <summary>
    /// Uses the goose chosen for this reaction and falls back to the closest known goose; Exit
    /// clears the choice.
    /// </summary>
    KnowsGoose relevantKnowsGoose
    {
        get
        {
            if(specificKnowsGoose != null)
            {
                return specificKnowsGoose;
            } 
            return brain.knows.closestKnowsGoose;

        }
    }

    /// <summary>
    /// Clips are looked up in this order: the override, the sit-down group's set for the held item,
    /// the held item's own set, the two-handed default when the held item's twoHandDistance exceeds
    /// minTwoHandedReactionDistance, the personality's set, then the default set. Every step except
    /// the last is taken only when it has a clip for reactionName.
    /// </summary>
    public ReactionSet.ReactionParts parts
    {
        get
        {
            ReactionSet.ReactionParts result;
            if (reactionOverride.clip != null)
            {
                result = reactionOverride;
                return result;
            } 
            else  if(brain.body.sitter.sitDownJobGroup != null)
            {
                ReactionSet reactionSet = brain.body.sitter.sitDownJobGroup.GetReactionSet(brain.holder.holding);
                if(reactionSet != null && reactionSet.GetParts(reactionName).clip != null)
                {
                    return reactionSet.GetParts(reactionName);
                }
            }
            if (brain.holder.holding != null && brain.holder.holding.customReactionSet != null && brain.holder.holding.customReactionSet.GetParts(reactionName).clip != null)
            {
                result = brain.holder.holding.customReactionSet.GetParts(reactionName);
            } 
            else if(brain.holder.holding != null && brain.holder.holding.twoHandDistance > brain.minTwoHandedReactionDistance && brain.defaultTwoHandedReactionSet.GetParts(reactionName).clip != null)
            {
                result = brain.defaultTwoHandedReactionSet.GetParts(reactionName);
            }
            else if (brain.specificPerson.personalityDifferences.reactionSet != null && brain.specificPerson.personalityDifferences.reactionSet.GetParts(reactionName).clip != null)
            {
                result = brain.specificPerson.personalityDifferences.reactionSet.GetParts(reactionName);
            } 
            else
            {
                result = brain.defaultReactionSet.GetParts(reactionName);
            }
            return result;
        }
    }



    /// <summary>
    /// Latches true on the first update that requests the animation, after which turning and the
    /// give-up check are skipped.
    /// </summary>
    private bool started;

    public ReactionState(Brain useThisBrain, ReactionName reactionName)
    {
        brain = useThisBrain;
        
        brain.allReactionStates.Add(this);
        this.reactionName = reactionName;

    }


    public void Enter()
    {
        started = false;
        if(shouldDrop && brain.holder.holding)
        {
            brain.holder.Drop();
        }
        brain.does.SetUrgent(false);
        brain.SetTarget(brain.transform.position);
        // A punctuation id given through SetPunctuation is shown on entry and cleared on exit.
        if(hasPunctuation)
        {
            brain.punctuates.SetPunctuation(punctuationId, false);
        }
    }

    public void Exit()
    {
        // Leaving resets the per-use settings, so each new request for the reaction must set the
        // stare target, ideal and goose again.
        isDesired = false;
        imagineThis = null;
        shouldStareAtThis = null;
        specificKnowsGoose = null;
        if(hasPunctuation)
        {
            brain.punctuates.ClearPunctuation();
        }
    }

    private Helpers.TimedValue<bool> desiredTimer;

    /// <summary>
    /// Always returns false, so this check never selects the reaction; it only keeps the timeout
    /// running.
    /// </summary>
    public bool CheckIfDesired()
    {
        AlwaysUpdate();
        return false;
    }

    public bool IsStillDesired()
    {
        return true;
    }

    public void AlwaysUpdate()
    {
        //normally, we handle updating states in the state machine. However, reactionstates can jump in front of two different queued reactions that they aren't related to, so we need a timeout always running in the background for each reaction.
        if(!isDesired)
        {
            desiredTimer.value = false;
            return;
        }
        // The timer starts once per desire with the clip's duration and is advanced only while
        // another state is current, so waiting in a queue counts against it while playing does
        // not.
        if(!desiredTimer.value)
        {
            desiredTimer.value = true;
            desiredTimer.timeLeft = parts.duration;
        }
        if(brain.currentState != this)
        {
            desiredTimer.Update();
        }
        if(!desiredTimer.value)
        {
            isDesired = false;
        }
    }

    public void SetPunctuation(int punctuationId)
    {
        hasPunctuation = true;
        this.punctuationId = punctuationId;
    }

    public void Update()
    {
        brain.SetTarget(brain.transform.position);
        if(brain.body.reactionDoer.finished)
        {
            isDesired = false;
        }
        if(imagineThis)
        {
            brain.imagines.SetIdeal(imagineThis);
        }
        
        if(shouldStareAtGoose && relevantKnowsGoose.isSeen)
        {
            brain.body.looker.focusOnPosition.request(relevantKnowsGoose.assumedPosition);
        }
        if (shouldStareAtThis)
        {
            // Before starting, the person turns toward the stare target until facing it within 5,
            // skipping the animation request for that frame.
            if(!started && !brain.senses.AmIFacing(shouldStareAtThis.position, 5))
            {
                brain.does.RotateTowards(shouldStareAtThis.position);
                return;
            }
            if (brain.senses.CanSee(shouldStareAtThis.position))
            {
                brain.body.looker.focusOnPosition.request(shouldStareAtThis.position);
            }
        }

        if(!started && shouldLookAtGooseFirst && !brain.senses.AmIFacing(relevantKnowsGoose.assumedPosition, 5) && !brain.body.sitter.isSitting)
        {
            //sometimes reactions to goose are signofied by components *on the goose itself* (like an exclamation mark) and those should not interrupt the reaction.
            if(!relevantKnowsGoose.rememberedInThisPose || !relevantKnowsGoose.rememberedInThisPose.transform.IsChildOf(brain.transform))
            {
                brain.does.RotateTowards(relevantKnowsGoose.assumedPosition);
                return;
            }
        }

        //if the relevantKnowsGoose is unseen, this reaction will never be able to start, so cancel it out. 
        if(giveUpIfCantSeeGoose && !started && !relevantKnowsGoose.isSeen)
        {
            isDesired = false;
            return;
        }
        // From here on the animation is requested on every update, and reactionDoer.finished is
        // what clears isDesired.
        started = true;
        brain.body.reactionDoer.Request(parts);

    }
}
