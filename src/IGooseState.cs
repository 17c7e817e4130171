/// <summary>
/// Goose state with enter, update and exit hooks.
/// </summary>
public interface IGooseState
{
    void Enter();

    void Exit();

    void Update();
}
