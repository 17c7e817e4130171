/// <summary>
/// Names each non-player character, with none as the zero default.
/// </summary>
public enum Folk
{
    none,
    gardener,
	shopkeeper,
    wimp,
    tvShop,
    neighborClean,
    neighborMessy,
    cook,
    pubMan,
    pubWoman,
    gossipYellow,
    gossipBlue,
    oldMan
}
