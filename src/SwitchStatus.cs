/// <summary>
/// Switch urgency levels, rising from acceptable (0) to topPriority (3).
/// </summary>
public enum SwitchStatus
{
    acceptable,
    bad,
    urgent,
    topPriority
}
