/// <summary>
/// Names whether a menu user is ready, not ready, or without a controller.
/// </summary>
public enum ReadyMenuUserState
{
    Ready,
    NotReady,
    noControllerAvailable
}
