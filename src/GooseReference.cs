/// <summary>
/// Identifies goose A (10) or B (11), with None as zero.
/// </summary>
public enum GooseReference
{
    None = 0,
    GooseA = 10,
    GooseB = 11,
}
