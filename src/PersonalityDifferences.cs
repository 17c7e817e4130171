/*
 * Per-character configuration: cowardice, reactions, animation overrides, footstep sounds, preset
 * jobs, special navmesh allowances and reaction switches.
 */
using System;

[Serializable]
public struct PersonalityDifferences
{
    public bool isCoward;
    public ReactionSet reactionSet;
    public AnimationOverrideSet animationOverRideSet;
    public FootstepSoundEvents footstepSoundSet;
    public Job[] presetJobQueue;
    public int[] specialNavmeshAllows;
    public ReactionSwitch[] reactionSwitches;
}
