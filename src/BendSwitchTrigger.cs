/*
 * Pecks the referenced switch whenever a goose performs a bend of an enabled kind, passing that
 * goose's switch user. Awake hooks GameManager's goose-start event, and each started goose's neck
 * events then feed OnBend.
 */
using UnityEngine;

// The purpose of this script is to trigger a switch when a bend is performed

public class BendSwitchTrigger : MonoBehaviour
{
    public SwitchReference switchToTrigger;
    public bool triggerForFullBends = true;
    public bool triggerForLittleBends;

    [Header("debug")]
    public bool logVerbose;

    void Awake()
    {
        GameManager.instance.onGooseStart += OnGooseStart;
    }

    void Start()
    {
        switchToTrigger.Initialize();
    }

    void OnGooseStart(Goose goose)
    {
        goose.gooseNeckEvents.onBend += OnBend;
    }

    public void OnBend(Goose goose, GooseBendType bendType)
    {
        if (logVerbose)
        {
            Debug.Log(this +" bend type:" + bendType);
        }

        // && binds tighter than ||, so this reads as (full bend and full bends enabled) or (little
        // bend and little bends enabled).
        if (triggerForFullBends && bendType == GooseBendType.Full || triggerForLittleBends && bendType == GooseBendType.Little)
        {
            switchToTrigger.peckSwitch.Peck(goose.switchUser);
        }
    }
}
