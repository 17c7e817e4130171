/// <summary>
/// A callback type, with no parameters or result, named for recycling sound hits.
/// </summary>
public delegate void SoundHitRecycle();
