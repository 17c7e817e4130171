/*
 * Tracks whether a character is seated on a SitDownJobGroup. Sitting disables the NavMeshAgent and
 * notifies the group; standing notifies the group, clears it and re-enables the agent.
 * RequestStand does not stand the character up itself. It only flags the brain's stand-up state,
 * and both the job-mismatch check and the drift check in Update go through it. While seated,
 * Update keeps the group's sit idle clip requested.
 */
using UnityEngine;
using UnityEngine.AI;

public class Sitter
{
    public Brain brain;
    public bool isSitting = false;
    public bool isCompletelySeated
    {
        get
        {
            Job job = brain.body.jobDoer.GetCurrentJob();
            // A character that is seated but still running a stand-up job does not count as
            // completely seated.
            return isSitting && (job == null || (job != sitDownJobGroup.standUp && job != sitDownJobGroup.standUpRushed));
        }
    }
    public SitDownJobGroup sitDownJobGroup = null;
    private AnimationPerformer animationPerformer;

    public void SetToSitting(SitDownJobGroup group)
    {
        isSitting = true;
        sitDownJobGroup = group;
        // Agent updates are switched off before the agent is disabled, so it neither moves nor
        // turns the body while seated.
        brain.agent.updateRotation = false;
        brain.agent.updatePosition = false;
        brain.agent.enabled = false;
        sitDownJobGroup.OnSit(brain);
    }

    public void SetToStanding()
    {
        // This guard stops a repeated call from using the group after it has been cleared.
        if (isSitting)
        {
            isSitting = false;
            sitDownJobGroup.OnStand(brain);
            sitDownJobGroup = null;
            brain.agent.enabled = true;
            brain.agent.updateRotation = true;
            brain.agent.updatePosition = true;
        }
    }

    public void SetCurrentJob(Job job)
    {
        if (sitDownJobGroup != null)
        {
            if (!sitDownJobGroup.JobIsMine(job))
            {
                if (brain.logVerbose) Debug.Log(brain.folk + " requesting stand because job group is different. Now is : " + sitDownJobGroup);
                RequestStand();
            }
        }
    }

    public void RequestStand()
    {
        brain.brainStates.standUpState.requested = true;
    }

    public Sitter(Brain brain, Jukebox jukebox)
    {
        this.brain = brain;
        animationPerformer = new AnimationPerformer(jukebox, "isSitting", "placeholderSitting");
    }

    public void Update()
    {
        if (isSitting)
        {
            // More than 0.1 units of horizontal drift from the target (checked squared, as 0.01)
            // triggers a stand request.
            Vector3 delta = Lateral.LateralVector(brain.target.transform.position - brain.cachedPosition);
            if (delta.sqrMagnitude > (0.1f * 0.1f))
            {
                RequestStand();
            }
            animationPerformer.Request(sitDownJobGroup.sitIdleClip);
        }
        animationPerformer.Update();
    }

    public void SnapToSitting(SitDownJobGroup sitDownJobGroup)
    {
        brain.SetTarget(sitDownJobGroup.gameObject);
        // An infinite search radius finds the nearest walkable point to the seat within the
        // agent's areas.
        NavMesh.SamplePosition(sitDownJobGroup.transform.position, out NavMeshHit hit, Mathf.Infinity, brain.agent.areaMask);
        brain.transform.SetPositionAndRotation(hit.position, sitDownJobGroup.transform.rotation);
        SetToSitting(sitDownJobGroup);
    }
}
