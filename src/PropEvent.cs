/// <summary>
/// Callback types for prop events, one of which also passes a goose.
/// </summary>
public delegate void PropEvent(Prop prop);

public delegate void PropGooseEvent(Goose goose, Prop prop);
