/// <summary>
/// Audio helpers for the goose's parts, imported with using static (Dragger). Nothing in it is
/// used yet.
/// </summary>
public static class GooseAudioHelper
{
}
