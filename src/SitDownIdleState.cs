using UnityEngine;

public class SitDownIdleState : IHumanState
{
    //A state that represents the person rolling to do something while sitting. Currently it does nothing, we just go back to drive.

    public Brain brain;
    public bool isDesired { get; set; }

    public SitDownIdleState(Brain useThisBrain)
    {
        brain = useThisBrain;

    }

    public void Enter()
    {
        // Marks the person idle while seated. Roll is empty, so Update does nothing more.
        brain.isIdle = true;
    }

    public void Exit()
    {
        brain.isIdle = false;
    }

    public bool CheckIfDesired()
    {
        return false;
    }

    public bool IsStillDesired()
    {
        return CheckIfDesired();
    }

    public void Update()
    {
        Roll();
    }

    public void Roll()
    {
    }


}
