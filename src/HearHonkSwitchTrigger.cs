/*
 * Pecks a switch on a folk's behalf whenever that folk's brain raises its honk event, optionally
 * only if the heard sound comes from within nearDistance of a transform.
 */
using UnityEngine;

public class HearHonkSwitchTrigger : MonoBehaviour
{
    public FolkReference who;
    public SwitchReference switchReference;
    public Transform mustBeNearThis;
    public float nearDistance = 1f;
    void Start()
    {
        who.Initialize();
        switchReference.Initialize();
        who.brain.onHonk += HearHonk;
    }

    void HearHonk(HearAtDistance hearAtDistance)
    {
        // Squared distances are compared: with nearDistance 1, a sound 0.9 away gives 0.81 < 1 and
        // passes.
        if (mustBeNearThis == null || (mustBeNearThis.transform.position - hearAtDistance.transform.position).sqrMagnitude < nearDistance * nearDistance)
        {
            switchReference.peckSwitch.Peck(who.brain.body.switchUser);
        }
    }

    void OnDrawGizmosSelected()
    {
        if (mustBeNearThis != null)
        {
            Gizmos.DrawWireSphere(mustBeNearThis.transform.position, nearDistance);
        }
    }
}
