/*
 * Owns a switch's ordered states and current index, and pushes every state change to the
 * ISwitchEffect components beneath it. Start caches the effects and applies the starting state
 * through the ISwitchInitialEffect components, which are gathered on each call. Peck advances to
 * the next state and wraps after the last.
 */
using UnityEngine;

// Listens to switch states and activates switch effect accordingly

public class SwitchSystem : MonoBehaviour
{
    public GameObject customSwitchVisionSource;
    public PeckSwitchState[] states;
    ISwitchEffect[] switchEffects;
    public int currentState;
    [HideInInspector] public HearAtDistance[] hearAtDistances;

    public bool logVerbose;

    void Start()
    {
        hearAtDistances = GetComponentsInChildren<HearAtDistance>(true);
        // Effects are cached once, so components added later are not notified. The hearing lookup
        // above includes inactive children, but this one does not.
        switchEffects = GetComponentsInChildren<ISwitchEffect>();
        SetInitialState(currentState, null);
    }

    public void SetState(int stateNumber, SwitchUser switchUser)
    {
        currentState = stateNumber;
        
        // Activate switch effects
        foreach (ISwitchEffect switchEffect in switchEffects)
        {
            // Effects on disabled components or inactive objects are skipped when the state
            // changes. SetInitialState applies no such filter.
            if (((MonoBehaviour)switchEffect).isActiveAndEnabled)
            {
                switchEffect.SetState(currentState, switchUser);
            }
        }

        if (logVerbose)
        {
                Debug.Log("Switch System: " + gameObject.name + " has been set to state: " + stateNumber);
        }
    }

    public void SetInitialState(int stateNumber, SwitchUser switchUser)
    {
        currentState = stateNumber;
        ISwitchInitialEffect[] initialSwitchEffects = GetComponentsInChildren<ISwitchInitialEffect>();

        // Activate switch effects
        foreach (ISwitchInitialEffect switchEffect in initialSwitchEffects)
        {
            switchEffect.SetInitialState(currentState, switchUser);
        }
    }

    public void Peck(SwitchUser switchUser)
    {
        // For example, with 3 states the sequence runs 0, 1, 2, then back to 0.
        int newState = (currentState + 1) % states.Length;
        SetState(newState, switchUser);
    }

    public bool IsInBadState()
    {
        // Any status but acceptable on the current state counts as bad.
        return GetCurrentState().status != SwitchStatus.acceptable;
    }

    public PeckSwitchState GetCurrentState()
    {
        return states[currentState];
    }
}
