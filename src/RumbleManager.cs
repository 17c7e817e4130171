/*
 * Plays controller vibration for game events through Rewired. Each public trigger takes one hit
 * from the rumble set returned by GetRumbleSet and passes it to TriggerRumble. TriggerRumble
 * checks the per-hit and global disable flags before vibrating either one joystick or the player's
 * controllers.
 */
using UnityEngine;
using Rewired;

public class RumbleManager : MonoBehaviour
{
    private static RumbleManager __Instance;

    [Header("Rumble Hits")]
    public RumbleSet xbox360Rumbles; 
    public RumbleSet ds4Rumbles;       //we don't need to do anything special for ds3, they will use the xbox set
    public RumbleSet switchRumbles; 

    /// <summary>
    /// The instance is found with FindObjectOfType on first access and then cached; with no manager
    /// in the scene it logs an error and returns null.
    /// </summary>
    public static RumbleManager Instance
    {
        get
        {
            if (__Instance == null)
            {
                __Instance = FindObjectOfType<RumbleManager>();
            }

            if (__Instance == null)
            {
                Debug.LogError("Need to add an instance to scene.");
            }

            return __Instance;
        }
    }

    static RumbleSet GetRumbleSet()
    {
        // Returns the Xbox 360 set for every controller type.
        return Instance.xbox360Rumbles;
    }

    static void TriggerRumble(Player player, RumbleHit rumbleHit, Controller specificController = null)
    {


        //if rumble hit is turned off, or rumble is disabled, then don't do anything. 
        if (rumbleHit.disabled || SettingsWardrobe.RumbleDisabled)
        {
            return;
        }

        // A specific controller only vibrates if it is a joystick; passing a controller of another
        // type, such as a keyboard, produces no vibration.
        if (specificController != null && specificController.type == ControllerType.Joystick)
        {
            (specificController as Joystick).SetVibration(rumbleHit.motorIndex, rumbleHit.motorLevel, rumbleHit.duration);
        }
        else if (specificController == null)
        {
            // With no controller given, the vibration is set through the Player.
            player.SetVibration(rumbleHit.motorIndex, rumbleHit.motorLevel, rumbleHit.duration);
        }
    }

    public static void TriggerRumblePickUp(Player player)
    {
        TriggerRumble(player, GetRumbleSet().pickUp);
    }

    public static void TriggerRumbleRelease(Player player)
    {
        TriggerRumble(player, GetRumbleSet().release);
    }

    public static void TriggerRumbleShoo(Player player)
    {
        TriggerRumble(player, GetRumbleSet().shoo);
    }

    public static void TriggerRumbleHonk(Player player)
    {
        TriggerRumble(player, GetRumbleSet().honk);
    }

    public static void TriggerRumblePeck(Player player)
    {
        TriggerRumble(player,GetRumbleSet().peck);
    }

    public static void TriggerRumbleRumbleEnabled(Player player)
    {
        TriggerRumble(player, GetRumbleSet().rumbleEnabled);
    }

    /// <summary>
    /// The only trigger that targets a single controller.
    /// </summary>
    public static void TriggerRumbleReady(Player player, Controller controller)
    {
        TriggerRumble(player, GetRumbleSet().ready, controller);
    }
}
