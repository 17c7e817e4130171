/// <summary>
/// Serializable wrapper that holds a SwitchStatus for a peck switch.
/// </summary>
[System.Serializable]
public struct PeckSwitchState
{
    public SwitchStatus status;
}
