/// <summary>
/// Enumerates the unlockable achievements. Numbering starts at 1, so later members count upward to
/// 25 for ACH_SPEEDY_PUB, and the default 0 matches no member.
/// </summary>
public enum Achievement
{
    ACH_SECRET_PRIZE = 1,
    ACH_GARDEN,
    ACH_SHOPS,
    ACH_BACKYARD,
    ACH_PUB,
    ACH_THANK_YOU,
    ACH_NASTY,
    ACH_YUMMY,
    ACH_GHASTLY,
    ACH_NOISY,
    ACH_UNLUCKY,
    ACH_DEVIOUS,
    ACH_BEAUTIFUL,
    ACH_DREADFUL,
    ACH_CAREFUL,
    ACH_INTREPID,
    ACH_PRETTY,
    ACH_NIMBLE,
    ACH_LOVELY,
    ACH_ELEGANT,
    ACH_CHEEKY,
    ACH_SPEEDY_GARDEN,
    ACH_SPEEDY_SHOPS,
    ACH_SPEEDY_BACKYARDS,
    ACH_SPEEDY_PUB
}
