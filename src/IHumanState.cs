/// <summary>
/// Human state with lifecycle hooks plus checks on whether it is desired.
/// </summary>
public interface IHumanState
{
	void Update();

	void Enter();

	void Exit();

	bool CheckIfDesired();

	bool IsStillDesired();

	bool isDesired { get; set; }

}
