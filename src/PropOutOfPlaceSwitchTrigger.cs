/*
 * Subscribes on the first Update to a folk's knowledge record for a prop and pecks a switch on the
 * folk's behalf whenever that record changes into OutOfPlace.
 */
using UnityEngine;

public class PropOutOfPlaceSwitchTrigger : MonoBehaviour
{
    public FolkReference who;
    public PropReference propReference;
    public SwitchReference peckSwitch;

    bool initialized;

	void Start ()
    {
        who.Initialize();
        propReference.Initialize();
        peckSwitch.Initialize();
    }

    void Initialize()
    {
        who.brain.knows.GetKnowsProp(propReference.prop).onPositionStateChange += OnChange;
        initialized = true;
    }

    public void Update()
    {
        // The flag keeps the subscription from being added again on later frames.
        if (!initialized)
            Initialize();
    }

    void OnChange(KnowsProp knowsProp)
    {
        if (knowsProp.positionState == KnowsProp.PositionState.OutOfPlace)
        {
            peckSwitch.peckSwitch.Peck(who.brain.body.switchUser);
        }
    }

}
