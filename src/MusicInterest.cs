/// <summary>
/// A contributor's interest is a MusicMood, or nil when it asks for no mood at all.
/// </summary>
public static class MusicInterest
{
    public static readonly MusicMood? nil = null;
}
