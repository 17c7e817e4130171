/// <summary>
/// Names the reactions a character can play, from being scared or wet to searching, theft and
/// switch shocks, herding and sitting. Members take values from 0 upward in declared order, so
/// reordering them changes their numbers.
/// </summary>
public enum ReactionName
{
    ReactionJustGotScared,
    ReactionPostScared,
    ReactionTakenAback,
    ReactionStartled,
    ReactionWet,
    ReactionWetFullBody,
    ReactionThreaten,
    ReactionCantFindGoose,
    ReactionCantFindItem,
    ReactionDustOff,
    ReactionFoundYou,
    ReactionPeering,
    ReactionLockedOut,
    ReactionHeardNoise,
    ReactionInspectItem,
    ReactionTheftShock,
    ReactionSwitchShock,
    ReactionTugOfWarOver,
    ReactionSnatchFromGoose,
    ReactionDisguiseSurprise,
    ReactionCloseSurprise,
    ReactionSuspiciousListen,
    ReactionWhoops,
    ReactionVaseSad,
    ReactionGooseHasMyItem,
    ReactionINeedToHerd,
    ReactionSittingHeadCheck,
    ReactionSittingDefend,
    ReactionGooseInABox,
    ReactionLostWhileHerding,
    ReactionBecomePoseGrumpy,
}
