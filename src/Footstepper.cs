/*
 * Chooses a character's footstep type: a set override wins, then turning, then urgency, and
 * walking otherwise.
 */
using UnityEngine;

public class Footstepper
{
    private Brain brain;
    private const float minTurnSpeed = 90;
    public bool hasOverride;
    public FootstepType overrideFootstepType;

    public Footstepper(Brain brain)
    {
        this.brain = brain;
    }

    public void SetOverride(FootstepType footstepType)
    {
        hasOverride = true;
        overrideFootstepType = footstepType;
    }

    public void ClearOverride()
    {
        hasOverride = false;
    }

    public FootstepType GetFootstepType()
    {
        if(hasOverride)
        {
            return overrideFootstepType;
        }
        else if(Mathf.Abs(brain.body.pony.turnSpeed) > minTurnSpeed)
        {
            // Turning applies when the turn speed's magnitude exceeds 90 in either direction; for
            // example -120 qualifies but 90 does not.
            return FootstepType.Turn;
        }
        else if(brain.does.isUrgent)
        {
            return FootstepType.Run;
        }
        return FootstepType.Walk;

    }
}
