/// <summary>
/// Priority levels: low is 0, normal is 1, and high jumps to 4.
/// </summary>
public enum KnowsPropPriority
{
    low,
    normal,
    high = 4
}
