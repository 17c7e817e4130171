/// <summary>
/// Progress states that ICustomTask.DoTask reports through its out parameter, ending at Finished.
/// </summary>
public enum FollowThroughState
{
    NotStarted,
    InProgress,
    InProgressLooping,
    Finished
}
