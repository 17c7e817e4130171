using System;
using UnityEngine;

/// <summary>
/// Scene singleton with the audio shared by all props: fallback events for props with none of
/// their own, the speed ranges that map movement to 0..1 parameter values, the FMOD parameter
/// names, and the drag and water events chosen by a prop's weight class.
/// </summary>
public class SharedAudioEvents : MonoBehaviour
{
    public static SharedAudioEvents instance;

    public const string paramImpactVelocity = "ImpactVelocity";
    public const string paramWaterSpeed = "WaterSpeed";
    public const string paramDragSpeed = "DragSpeed";

    [Header("debug")]
    public bool logOneShots;

    [Header("fallbacks")]
    [FMODUnity.EventRef] public string fallbackImpact;
    [FMODUnity.EventRef] public string fallbackGrab;
    [FMODUnity.EventRef] public string fallbackRelease;

    [Header("speed ranges")]
    public float impactMinCutoffSpeed = 0.5f;
    public float impactMaxSpeed = 8f;
    public float dragMinCutoffSpeed = 0.2f;
    public float dragMaxSpeed = 3f;
    public float waterMinCutoffSpeed = 0.2f;
    public float waterMaxSpeed = 2f;

    [Header("water")]
    [FMODUnity.EventRef] public string eventWaterHead;
    [FMODUnity.EventRef] public string eventWaterTail;
    public WaterWeightClassEvents waterMovementEvents;
    public WaterWeightClassEvents submergeEvents;
    public WaterWeightClassEvents emergeEvents;

    [Header("drag")]
    public DragWeightClassEvents dragEvents;
    public DragWeightClassEvents dragDirtEvents;

    void Awake()
    {
        instance = this;
    }

    public static string GetDragEvent(PropSounds.PropDragWeightClass weightClass)
    {
        return instance.dragEvents.GetEvent(weightClass);
    }

    public static string GetDragDirtEvent(PropSounds.PropDragWeightClass weightClass)
    {
        return instance.dragDirtEvents.GetEvent(weightClass);
    }

    public static string GetWaterMovementEvent(PropSounds.PropWaterWeightClass weightClass)
    {
        return instance.waterMovementEvents.GetEvent(weightClass);
    }

    public static string GetSubmergeEvent(PropSounds.PropWaterWeightClass weightClass)
    {
        return instance.submergeEvents.GetEvent(weightClass);
    }

    public static string GetEmergeEvent(PropSounds.PropWaterWeightClass weightClass)
    {
        return instance.emergeEvents.GetEvent(weightClass);
    }
}

/// <summary>
/// One event per drag weight class; a class left empty uses the default event.
/// </summary>
[Serializable]
public struct DragWeightClassEvents
{
    [FMODUnity.EventRef] public string eventDefault;
    [FMODUnity.EventRef] public string eventLight;
    [FMODUnity.EventRef] public string eventHeavy;

    public string GetEvent(PropSounds.PropDragWeightClass weightClass)
    {
        string e = null;
        if (weightClass == PropSounds.PropDragWeightClass.Light) e = eventLight;
        if (weightClass == PropSounds.PropDragWeightClass.Heavy) e = eventHeavy;
        return string.IsNullOrEmpty(e) ? eventDefault : e;
    }
}

/// <summary>
/// One event per water weight class; a class left empty uses the default event.
/// </summary>
[Serializable]
public struct WaterWeightClassEvents
{
    [FMODUnity.EventRef] public string eventDefault;
    [FMODUnity.EventRef] public string eventLight;
    [FMODUnity.EventRef] public string eventMedium;
    [FMODUnity.EventRef] public string eventHeavy;

    public string GetEvent(PropSounds.PropWaterWeightClass weightClass)
    {
        string e = null;
        if (weightClass == PropSounds.PropWaterWeightClass.Light) e = eventLight;
        if (weightClass == PropSounds.PropWaterWeightClass.Medium) e = eventMedium;
        if (weightClass == PropSounds.PropWaterWeightClass.Heavy) e = eventHeavy;
        return string.IsNullOrEmpty(e) ? eventDefault : e;
    }
}
