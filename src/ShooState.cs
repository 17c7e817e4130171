/*
 * Chases the closest known goose urgently and shoos it whenever it is in range.
 */
using UnityEngine;

public class ShooState : IHumanState
{

    public Brain brain;
    public bool isDesired { get; set; }

    public ShooState(Brain useThisBrain)
    {
        brain = useThisBrain;
    }

    public void Enter()
    {
        brain.SetTarget(brain.knows.closestKnowsGoose.assumedPosition);
        brain.does.SetUrgent(true);
    }

    public void Exit()
    {

    }

    /// <summary>
    /// Returns false, and IsStillDesired reuses it, so these checks never keep this state selected.
    /// </summary>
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
        brain.SetTarget(brain.knows.closestKnowsGoose.assumedPosition);
        // The range check uses the goose's real position, while the walk target is its assumed
        // one.
        if(brain.senses.CanShoo(brain.knows.closestKnowsGoose.goose.transform.position))
        {
            brain.knows.closestKnowsGoose.goose.Shoo(brain.gameObject);
        }
    }

}
