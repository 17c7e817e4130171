/// <summary>
/// Exposes the LittleMenu used for mouse interaction.
/// </summary>
public interface IMenuMouseable
{
    LittleMenu mouseableLittleMenu { get; }
}
