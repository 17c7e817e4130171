/// <summary>
/// Callback that reports a prop together with a PropHome.
/// </summary>
public delegate void PropHomeEvent(Prop prop, PropHome propHome);
