/*
 * Sets the job that picks props up from a prop home, choosing it from a job list by switch state.
 */
using UnityEngine;

public class PickUpJobSwitchEffect : MonoBehaviour, ISwitchEffect, ISwitchInitialEffect {
    public PropHomeReference homeReference;
    public JobReference[] jobReferences;

    private bool initialized = false;
    public void Start(){
        Initialize();
    }

    public void Initialize()
    {
        // The guard lets SetInitialState call this before Start without initializing twice.
        if (initialized) {return;}
        homeReference.Initialize();
        foreach (var jobReference in jobReferences) {
            jobReference.Initialize();
        }
        initialized = true;
    }
    
    public void SetState(int state, SwitchUser switchUser){
        homeReference.propHome.pickUpWithJob.job = jobReferences[state].job;
    }
    public void SetInitialState(int state, SwitchUser switchUser) {
        Initialize();
        // With one job or none, the initial state leaves the home's job as it is.
        if (jobReferences.Length <= 1) {return;}
        SetState(state, switchUser);
    }

}
