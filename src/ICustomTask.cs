/*
 * A prioritized task for a Brain: checked with IsDesired, run through DoTask and left through
 * Exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public interface ICustomTask : IEventSystemHandler
{
    int priority { get; set; }

    bool IsDesired(Brain brain);
    void DoTask(Brain brain, out FollowThroughState followThroughState);
    void Exit(Brain brain);
}
