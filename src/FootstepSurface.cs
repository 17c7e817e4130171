/// <summary>
/// Lists the surfaces a footstep can land on and the kinds of step taken, with Grass and Walk as
/// defaults.
/// </summary>
public enum FootstepSurface
{
    Grass,
    Concrete,
    Water,
    Dirt,
    DeepWater,
    Wood,
    Table,
    Cardboard,
    Blanket,
    Dumpster,
    Fence,
    Bush,
    Gravel,
    Mud,
    Squelch,
    Gate,
    Bikewheel
}
public enum FootstepType
{
    Walk,
    Run,
    Sneak,
    Scuff,
    Turn
}
