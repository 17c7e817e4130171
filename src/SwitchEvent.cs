/// <summary>
/// A parameterless callback type raised for switch events.
/// </summary>
public delegate void SwitchEvent();
