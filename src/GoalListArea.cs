/// <summary>
/// Goal list areas. The extra areas start at 10, leaving a gap after Finale.
/// </summary>
public enum GoalListArea
{
    Garden = 0,
    Shops = 1,
    Backyards = 2,
    Pub = 3,
    Intro = 4,
    Finale = 5,
    Extra0 = 10,
    Extra1 = 11,
    Extra2 = 12,
    Extra3 = 13
}
