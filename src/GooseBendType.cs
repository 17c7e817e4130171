/// <summary>
/// Whether the goose bends fully or only a little.
/// </summary>
public enum GooseBendType
{
    Full,
    Little
}
