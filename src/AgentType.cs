/// <summary>
/// Distinguishes goose agents from human agents, and wraps an FMOD event name.
/// </summary>
public enum AgentType
{
    Goose,
    Human
}

public struct AudioEventReference
{
    [FMODUnity.EventRef]
    public string eventName;
}
