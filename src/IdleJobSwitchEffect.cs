/*
 * On the chosen state, gives a person's prop job state either a random job or the referenced job.
 */
using UnityEngine;

public class IdleJobSwitchEffect : MonoBehaviour, ISwitchEffect {
    public JobReference jobReference;
    public bool useRandomIdleJob;
    public FolkReference folkReference;
    
    private void Start(){
        jobReference.Initialize();
        folkReference.Initialize();
    }
    public int specificState = -1;//SET THIS TO GET THIS EFFECT TO WORK ONLY ON SPECIFIC STATE
    public void SetState(int state, SwitchUser switchUser){
        if(!PeckSwitch.DoesSpecificStateMatch(specificState, state)){return;}
        // A random job takes precedence, and the referenced job is then ignored.
        if(useRandomIdleJob){
            folkReference.brain.brainStates.propJobState.SetRandomJob();
            return;
        }
		folkReference.brain.brainStates.propJobState.SetJob(jobReference.job);
	}
}
