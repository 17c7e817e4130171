/*
 * Event-system handler that applies a numbered switch state for a SwitchUser.
 */
using UnityEngine.EventSystems;

public interface ISwitchEffect : IEventSystemHandler
{
    void SetState(int stateNumber, SwitchUser switchUser);
}
