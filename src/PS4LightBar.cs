/*
 * Turns a LightBarColor into an RGB Color and sends it to the light bar of each joystick that has
 * a Rewired PS4 gamepad extension, either for all players or for one player; SetLightBarInitial
 * gives a single joystick the white setting.
 */
using Rewired;
using Rewired.Platforms.PS4;
using UnityEngine;

public static class PS4LightBar
{
   
	public static Color GetColor(LightBarColor lightBarColor){
		// LightBarWhite and any unlisted value return the same color, and only the two orange
		// cases log the chosen value.
		switch (lightBarColor)
		{
			case LightBarColor.LightBarBlue:
				return new Color(0.043f, 0.176f, 0.49f);
			
			case LightBarColor.LightBarOrange:
				Debug.Log(lightBarColor); 
				return new Color(1f, 0.474f, 0.015f);
			
			case LightBarColor.LightBarOrangeGooseB:
				Debug.Log(lightBarColor);
				return new Color(0.945f, 0.196f, 0.054f);
			
			case LightBarColor.LightBarWhite:
				return new Color(0.435f, 0.623f, 0.502f);
			
			default:
				return new Color(0.435f, 0.623f, 0.502f);
		}
	}
	
    public static void SetColorAll(LightBarColor lightBarColor)
    {
        // Passing false leaves Rewired's system player out, so only regular players are updated.
        foreach (var player in ReInput.players.GetPlayers(false))
        {
            SetLightBarForPlayer(player, lightBarColor);
        }
    }

    public static void SetLightBarForPlayer(Player player, LightBarColor lightBarColor)
    {
        foreach (var js in player.controllers.Joysticks)
        {
            var ext = js.GetExtension<PS4GamepadExtension>();
            // Joysticks without the PS4 extension return null here and keep their current light.
            if (ext != null) 
            {
                ext.SetLightColor(GetColor(lightBarColor));
                
            }
        }
    }
    
    public static void SetLightBarInitial(Joystick joystick)
    {
        if (joystick != null)
        {
            var ext = joystick.GetExtension<PS4GamepadExtension>();

            if (ext != null)
            {
                ext.SetLightColor(GetColor(LightBarColor.LightBarWhite)); //This can be overwritten on a player by player basis. 
            }
        }
        else
        {
            Debug.LogWarning("trying to set initial bar color with a non joystick");
        }
    }
}
