/// <summary>
/// Two pin modes, Drop and Kinematic, with Drop as the default.
/// </summary>
public enum PinType
{
    Drop,
    Kinematic
}
