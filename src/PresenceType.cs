/// <summary>
/// Presence states for the menu and each of the four areas.
/// </summary>
public enum PresenceType
{
    PresenceMenu,
    PresenceGarden,
    PresenceShops,
    PresenceBackyards,
    PresencePub
}
