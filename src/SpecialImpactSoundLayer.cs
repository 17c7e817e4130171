/// <summary>
/// Links a footstep surface with an FMOD event path for impact sounds.
/// </summary>
[System.Serializable]
public struct SpecialImpactSoundLayer
{
    public FootstepSurface surface;
    [FMODUnity.EventRef]
    public string eventName;
}
