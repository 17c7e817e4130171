/// <summary>
/// Callback that reports a prop together with the Holder involved.
/// </summary>
public delegate void PropHolderEvent(Prop prop, Holder holder);
