/*
 * Describes one spot where a folk plays an animation clip, along with the prop, switches, ideal
 * and follow-up jobs it involves. Awake registers the job in GameCollections' list of prop jobs,
 * and Start resolves every serialized reference, so other code can read them only after Start.
 * RequestOwnerToPerformJob hands the job to its owner's prop job state, while Audit and the gizmo
 * drawing check level setup.
 */
using UnityEngine;
using static BrainStates;
using UnityEngine.AI;

public class Job : MonoBehaviour
{

    /// <summary>
    /// Search radius, in world units, for the nav mesh check in Audit.
    /// </summary>
    public static float doesJobDistance = 0.1f;

    [Header("Job Settings")]
    public AnimationClip clip;
    public bool canBeAnyPosition;
    public bool canBeAnyRotation;
    public bool dontIKDuringClip;
    public bool blocksDefending;
    public bool blocksShoos;
    public float blocksShoosCooldownTime;

    [Header("Ideal")]
    public IdealReference ideal;
    public bool showIdealWhenWalkingToJob;

    [Header("Switch Settings")]
    public SwitchReference[] eventSwitches;
    public SwitchReference[] leaveJobSwitches;
    public bool ignoreLeaveSwitchesOnFinished;

    [Header("Passive Use Settings")]
    public Folk owner;
    public bool cancelOnInterruption;
    public JobReference playThisJobNext;
    [Tooltip("if my prop is missing i'll do this instead")]
    public JobReference fumingJob;

    [Header("Prop settings")]
    public PropReference propReference;
    public bool handleItemWithAnimationEvents;
    public bool forceDropOtherProps;
    public bool pickUpIsSnatch;

    [Header("Sit Down Group Settings")]
    public bool jobIsEntryPointToSitDownGroup = false;
    [HideInInspector]
    public Brain lastPerformedBy;
    /// <summary>
    /// Filled by SitDownJobGroup.Awake for each child job other than the group's sit-down and
    /// stand-up jobs.
    /// </summary>
    [HideInInspector]
    public SitDownJobGroup sitDownJobGroup;

    [Header("Music Contribution")]
    public bool hasCustomMusicMood;
    public MusicMood customMusicMood;

    void Awake()
    {
        GameCollections.Instance.allPropJobs.Add(this);

        if (clip == null)
        {
            Debug.LogWarning($"the job: {this} is missing a clip", this);
        }
    }

    /// <summary>
    /// Logs two setup problems: a job that must be reached at its own position but has no nav mesh
    /// point within doesJobDistance in any area (mask -1), and a missing clip. Jobs with
    /// canBeAnyPosition skip the mesh test.
    /// </summary>
    public void Audit()
    {
        // checking to see if it's off mesh
        if (!canBeAnyPosition && !NavMesh.SamplePosition(transform.position, out NavMeshHit hit, doesJobDistance, -1))
        {
            Debug.Log($"{this} is off mesh", this);
        }

        // missing an animation clip
        if (clip == null)
        {
            Debug.Log($"{this} has no clip", this);
        }

    }

    void Start()
    {
        // loading in references
        propReference.Initialize();
        // Both switch lists are resolved here, so their switches can only be read after this Start
        // has run.
        foreach (var switchReference in eventSwitches)
        {
            switchReference.Initialize();
        }

        foreach (var switchReference in leaveJobSwitches)
        {
            switchReference.Initialize();
        }

        ideal.Initialize();
        fumingJob.Initialize();
        playThisJobNext.Initialize();
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(0.2f, 0.9f, 0.6f, 1f);
        Gizmos.DrawWireCube(transform.position, Vector3.one * 0.5f);
        Gizmos.DrawRay(transform.position, transform.forward * 0.5f);
        Gizmos.DrawWireSphere(transform.position, 0.1f);

        // The line to the prop is drawn only once the reference has resolved a prop.
        if (propReference != null && propReference.prop)
        {
            Gizmos.color = new Color(0.2f, 0.9f, 0.6f, 1f);
            Gizmos.DrawLine(transform.position, propReference.prop.transform.position);
        }
    }

    public void RequestOwnerToPerformJob()
    {
        // The owner is stored as a Folk, so its Brain is found through GameCollections before the
        // job is handed over.
        var ownerBrain = GameCollections.GetFolk(owner);
        ownerBrain.brainStates.propJobState.SetJob(this);
    }

}
