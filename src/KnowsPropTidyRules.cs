/// <summary>
/// Rules for whether and how a known prop gets tidied.
/// </summary>
public enum KnowsPropTidyRules
{
    tidyEverywhere,
    needsClearing,
    dontTidy,
    wantsToBeAdopted
}
