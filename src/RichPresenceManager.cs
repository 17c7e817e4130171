/// <summary>
/// Maps a GoalListArea to a PresenceType and passes it to SetPresence. Intro uses the same garden
/// presence as Garden. Any other area reaches the default case and sets no presence.
/// SetPresenceToMenu sends the menu presence directly. All members are static, so callers need no
/// instance.
/// </summary>
public class RichPresenceManager
{
    public static void SetPresenceForArea(GoalListArea area)
    {
        switch (area)
        {
            case GoalListArea.Intro:
            {              
                    SetPresence(PresenceType.PresenceGarden);
                    break;
            }

            case GoalListArea.Garden:
            {
                    SetPresence(PresenceType.PresenceGarden);
                    break;
            }
            case GoalListArea.Shops:
            {
                    SetPresence(PresenceType.PresenceShops);
                    break;
            }
                
            case GoalListArea.Backyards:
            {
                    SetPresence(PresenceType.PresenceBackyards);
                    break;

            }
            case GoalListArea.Pub:
            {
                    SetPresence(PresenceType.PresencePub);
                    break;
            }
            default: 
                break;
        }
    }
		
    public static void SetPresenceToMenu()
    {
        SetPresence(PresenceType.PresenceMenu);
    }

    private static void SetPresence(PresenceType presenceType)
    {
    }
}
