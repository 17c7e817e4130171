/// <summary>
/// A menu screen receiving directional, accept, back, tertiary, pause, goals and escape inputs.
/// </summary>
public interface IMenuScreen
{
	void Left();
	void Right();
	void Up();
	void Down();
	void Accept();
	void Back();
	void Tertiary();
	void Pause();
	void Goals();

	void Esc();
}
