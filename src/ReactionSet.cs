/*
 * Asset that holds the animation clip and timing for each named reaction a character can play.
 * Each ReactionParts pairs a clip with an optional duration override and a flag for hand IK.
 * GetParts maps a ReactionName value to the matching field through a single switch. Adding a
 * reaction therefore means adding a field here, a ReactionName value and a matching case, or the
 * new name falls through to the warning default.
 */
using System;
using UnityEngine;

/// <summary>
/// CreateAssetMenu lets instances be created from the editor's asset menu, with ReactionData as the
/// default file name.
/// </summary>
[CreateAssetMenu(fileName = "ReactionData", menuName = "GooseData/ReactionSet", order = 1)]
public class ReactionSet : ScriptableObject
{
    [Serializable]
    public struct ReactionParts
    {
        public AnimationClip clip;

        /// <summary>
        /// Zero or a negative value means the clip's own length is used.
        /// </summary>
        public float customDuration;

        /// <summary>
        /// Example: customDuration 1.5 gives 1.5 seconds whatever the clip; customDuration 0 with a
        /// 2.4 second clip gives 2.4. Without a positive override, the clip must be assigned for
        /// this to return.
        /// </summary>
        public float duration
        {
            get
            {
                if (customDuration > 0)
                {
                    return customDuration;
                }

                return clip.length;
            }
        }

        /// <summary>
        /// this affects whether the character's hands should stay put on the ground while performing/interrupting the reaction
        /// </summary>
        public bool dontIK;
    }
    
    /// <summary>
    /// One entry per reaction, filled in on the asset; entries not filled in keep default values.
    /// </summary>
    public ReactionParts reactionJustGotScared;
    public ReactionParts reactionPostScared;
    public ReactionParts reactionTakenAback;
    public ReactionParts reactionStartled;
    public ReactionParts reactionWet;
    public ReactionParts reactionWetFullBody;
    public ReactionParts reactionThreaten;
    public ReactionParts reactionCantFindGoose;
    public ReactionParts reactionCantFindItem;
    public ReactionParts reactionDustOff;
    public ReactionParts reactionFoundYou;
    public ReactionParts reactionPeering;
    public ReactionParts reactionLockedOut;
    public ReactionParts reactionHeardNoise;
    public ReactionParts reactionInspectItem;
    public ReactionParts reactionTheftShock;
    public ReactionParts reactionSwitchShock;
    public ReactionParts reactionTugOfWarOver;
    public ReactionParts reactionSnatchFromGoose;
    public ReactionParts reactionDisguiseSurprise;
    public ReactionParts reactionCloseSurprise;
    public ReactionParts reactionSuspiciousListen;
    public ReactionParts reactionWhoops;
    public ReactionParts reactionVaseSad;
    public ReactionParts reactionGooseHasMyItem;
    public ReactionParts reactionINeedToHerd;
    public ReactionParts reactionSittingHeadCheck;
    public ReactionParts reactionSittingDefend;
    public ReactionParts reactionGooseInABox;
    public ReactionParts reactionLostWhileHerding;
    public ReactionParts reactionBecomePoseGrumpy;

    public ReactionParts GetParts(ReactionName name)
    {
        // Each ReactionName case returns the field of the same name, and the two lists must be
        // kept in step by hand.
        switch (name)
        {
            case ReactionName.ReactionJustGotScared:
                return reactionJustGotScared;
            case ReactionName.ReactionPostScared:
                return reactionPostScared;
            case ReactionName.ReactionTakenAback:
                return reactionTakenAback;
            case ReactionName.ReactionStartled:
                return reactionStartled;
            case ReactionName.ReactionWet:
                return reactionWet;
            case ReactionName.ReactionWetFullBody:
                return reactionWetFullBody;
            case ReactionName.ReactionThreaten:
                return reactionThreaten;
            case ReactionName.ReactionCantFindGoose:
                return reactionCantFindGoose;
            case ReactionName.ReactionCantFindItem:
                return reactionCantFindItem;
            case ReactionName.ReactionDustOff:
                return reactionDustOff;
            case ReactionName.ReactionFoundYou:
                return reactionFoundYou;
            case ReactionName.ReactionPeering:
                return reactionPeering;
            case ReactionName.ReactionLockedOut:
                return reactionLockedOut;
            case ReactionName.ReactionHeardNoise:
                return reactionHeardNoise;
            case ReactionName.ReactionInspectItem:
                return reactionInspectItem;
            case ReactionName.ReactionTheftShock:
                return reactionTheftShock;
            case ReactionName.ReactionSwitchShock:
                return reactionSwitchShock;
            case ReactionName.ReactionTugOfWarOver:
                return reactionTugOfWarOver;
            case ReactionName.ReactionSnatchFromGoose:
                return reactionSnatchFromGoose;
            case ReactionName.ReactionDisguiseSurprise:
                return reactionDisguiseSurprise;
            case ReactionName.ReactionCloseSurprise:
                return reactionCloseSurprise;
            case ReactionName.ReactionSuspiciousListen:
                return reactionSuspiciousListen;
            case ReactionName.ReactionWhoops:
                return reactionWhoops;
            case ReactionName.ReactionVaseSad:
                return reactionVaseSad;
            case ReactionName.ReactionGooseHasMyItem:
                return reactionGooseHasMyItem;
            case ReactionName.ReactionINeedToHerd:
                return reactionINeedToHerd;
            case ReactionName.ReactionSittingHeadCheck:
                return reactionSittingHeadCheck;
            case ReactionName.ReactionSittingDefend:
                return reactionSittingDefend;
            case ReactionName.ReactionGooseInABox:
                return reactionGooseInABox;
            case ReactionName.ReactionLostWhileHerding:
                return reactionLostWhileHerding;
            case ReactionName.ReactionBecomePoseGrumpy:
                return reactionBecomePoseGrumpy;
            // An unmatched name logs a warning and falls back to the just-got-scared reaction
            // instead of failing, so callers always get some parts back.
            default:
                Debug.LogWarning("bad reaction name: " + name);
                return reactionJustGotScared;

        }
    }

}
