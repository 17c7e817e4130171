/// <summary>
/// Tests whether a condition holds for the given SwitchUser.
/// </summary>
public interface ISwitchCondition
{
    bool IsConditionMet(SwitchUser switchUser);
}
