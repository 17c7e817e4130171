/*
 * Unity component that hands an inspector-assigned Job to the prop job state of the Brain on the
 * same GameObject when RequestJob is called.
 */
using UnityEngine;

public class BrainTools : MonoBehaviour
{
    private Brain brain;

    public Job jobToRequest;

    void Awake()
    {
        brain = GetComponent<Brain>();
    }

    public void RequestJob()
    {
        // An unassigned job only logs a warning; the job state is left unchanged.
        if (jobToRequest == null) {
            Debug.LogWarning("Job to request is set to null");
            return;
        }
        brain.brainStates.propJobState.SetJob(jobToRequest);
    }
}
