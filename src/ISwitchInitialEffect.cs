/*
 * Event-system handler that applies a switch's starting state number for a SwitchUser.
 */
using UnityEngine.EventSystems;

public interface ISwitchInitialEffect : IEventSystemHandler
{
    void SetInitialState(int stateNumber, SwitchUser switchUser);
}
