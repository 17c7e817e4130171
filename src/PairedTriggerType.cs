/// <summary>
/// Kinds of paired trigger; Quoits is the only one.
/// </summary>
public enum PairedTriggerType
{
    Quoits
}
