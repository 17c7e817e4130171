/*
 * Flash sets the player's PS4 light bar to a colour and schedules a return to white after
 * flashDuration seconds of unscaled time, so pauses don't stretch it; Update performs that revert
 * and OnDisable forces it.
 */
using UnityEngine;

[System.Serializable]
public class GooseLightBarHelper
{
    Goose goose;
    public float flashDuration;
    float timeToRevert;

    [Header("debug")]
    public bool logVerbose;

    public void Initialize(Goose goose)
    {
        this.goose = goose;
        Revert();
    }

    public void Flash(LightBarColor lightBarColor)
    {
        if (logVerbose)
        {
            Debug.Log("flashing light bar color");
        }
        PS4LightBar.SetLightBarForPlayer(goose.player, lightBarColor);
        timeToRevert = Time.unscaledTime + flashDuration;

    }
    private void Revert()
    {
        // Zero means no flash is pending, so Update may call this every frame but the bar is reset
        // once per flash.
        if (timeToRevert != 0)
        {
            if (logVerbose)
            {
                Debug.Log("reverting light bar color");
            }
            PS4LightBar.SetLightBarForPlayer(goose.player, LightBarColor.LightBarWhite);
            timeToRevert = 0;
        }
    }

    public void Update()
    {
        if (timeToRevert < Time.unscaledTime)
        {
            Revert();
        }
    }

    public void OnDisable()
    {
        Revert();
    }

}
