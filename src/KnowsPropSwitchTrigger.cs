/*
 * Pecks a switch on a folk's behalf when that folk's knowledge of a prop moves into a chosen
 * position state. The KnowsProp record is fetched on the first Update, after Start has initialized
 * the references, and its state is then polled each frame against the last one seen.
 */
using UnityEngine;

public class KnowsPropSwitchTrigger : MonoBehaviour
{
    public SwitchReference switchReference;
    public PropReference prop;
    public KnowsProp.PositionState positionState;
    public FolkReference who;

    private KnowsProp knowsProp;
    private KnowsProp.PositionState currentPositionState;
    private bool initialized;

    [Header("Debug")]
    public bool logVerbose;

    void Start()
    {
        who.Initialize();
        prop.Initialize();
        switchReference.Initialize();
    }

    void Initialize()
    {
        knowsProp = who.brain.knows.GetKnowsProp(prop.prop);
        initialized = true;
    }

    void Update()
    {
        if (!initialized)
        {
            Initialize();
        }

        // currentPositionState starts at the enum default, so a record already in that state at
        // the first poll raises no change.
        if (knowsProp.positionState != currentPositionState)
        {
            OnChange(knowsProp.positionState);
            currentPositionState = knowsProp.positionState;
        }
    }

    public void OnChange(KnowsProp.PositionState positionState)
    {
        if (logVerbose)
            Debug.Log(this + " has changed state to " + positionState);

        if (positionState == this.positionState)
        {
            switchReference.peckSwitch.Peck(who.brain.body.switchUser);
        }
    }
}
