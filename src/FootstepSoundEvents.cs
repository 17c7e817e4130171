using UnityEngine;

/// <summary>
/// A set of footstep events, one surface set per step type, shared by the goose's feet and by
/// people (PersonalityDifferences, FootstepSoundSwitchEffect).
/// </summary>
public class FootstepSoundEvents : ScriptableObject
{
    public MultiSurfaceAudioEvents walk;
    public MultiSurfaceAudioEvents run;
    public MultiSurfaceAudioEvents sneak;
    public MultiSurfaceAudioEvents scuff;
    public MultiSurfaceAudioEvents turn;

    /// <summary>
    /// A step type with no event for the surface falls back to the walk step; null when neither has one.
    /// </summary>
    public string GetEvent(FootstepSurface surface, FootstepType type)
    {
        string e = GetEvents(type).GetEvent(surface);
        if (string.IsNullOrEmpty(e))
        {
            e = walk.GetEvent(surface);
        }
        return e;
    }

    MultiSurfaceAudioEvents GetEvents(FootstepType type)
    {
        switch (type)
        {
            case FootstepType.Run: return run;
            case FootstepType.Sneak: return sneak;
            case FootstepType.Scuff: return scuff;
            case FootstepType.Turn: return turn;
            default: return walk;
        }
    }
}
