/// <summary>
/// Provides a callback named for running after inverse kinematics updates.
/// </summary>
public interface IPostIKUpdatable
{
    void PostIKUpdate();
}
