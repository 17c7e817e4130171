/*
 * Decides each frame whether the goose is swimming from the highest water level among its floatie
 * zones, and eases a swimmingness value toward 0 or 1 for the animator. It also plays the
 * fall-in-water sound on the frame the goose first drops below the surface while falling.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct GooseSwimmer
{
    public bool alwaysSwimming;

    private Goose goose;

    private float swimmingnessVelocity;
    public float swimmingnessSmoothTime;
    public float swimmingness;

    public bool isSwimming;
    private bool isTouchingWater;

    [HideInInspector]
    public List<FloatieZone> floatieZones;

    public void Initialize(Goose goose)
    {
        this.goose = goose;
    }

    public float GetWaterLevel(Vector3 position)
    {
        // Starts at -100, so with no zones the water level is -100.
        float waterLevel = -100f;
        foreach (FloatieZone zone in floatieZones)
        {
            waterLevel = Mathf.Max(waterLevel, zone.GetWaterLevel(position));
        }
        return waterLevel;
    }

    public void Update()
    {
        Vector3 position = goose.transform.position;
        float waterLevel = GetWaterLevel(position);

        // Swimming needs the goose 0.2 units below the surface, while touching only needs it
        // below, so it touches water before it swims. Example: water at 1, a goose at 0.9 touches
        // but doesn't swim; at 0.7 it swims.
        isSwimming = alwaysSwimming || position.y < waterLevel - 0.2f;

        bool wasTouchingWater = isTouchingWater;
        isTouchingWater = position.y < waterLevel;
        if (isTouchingWater && !wasTouchingWater && goose.mover.IsFalling())
        {
            goose.gooseSounds.PlayFallInWaterSound();
        }

        float targetSwimmingness = 0f;
        if (isSwimming) { targetSwimmingness = 1f; }

        // Easing is frozen while the time scale is zero, keeping swimmingness where it was.
        if (Time.timeScale > 0f)
        {
            swimmingness = Mathf.SmoothDamp(swimmingness, targetSwimmingness, ref swimmingnessVelocity, swimmingnessSmoothTime);
        }
        goose.gooseEngine.SetFloat(GooseAnimationParameters.swimmingness, swimmingness);
    }
}
