/*
 * Acts as the per-character hub that creates, wires and ticks the character's sensing, knowledge,
 * decision, state and body subsystems. Awake registers the brain in GameCollections and adds a
 * Wettable. BuildBody locates bones and IK solvers, spawns the walk target and builds senses,
 * does, brainStates, body and pockets. Start then creates Knows and Decides, preloads animation
 * clips and collects the jobs and destinations owned by this character; it relies on BuildBody
 * having run, since it reads brainStates. Each frame, Update runs the thinking subsystems at full
 * rate, staggered or not at all depending on culling, while brainStates and body always tick.
 */
using RootMotion.FinalIK;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Brain : MonoBehaviour
{
    [HideInInspector] public GameObject target = null;//the thing that we are reaching for or navigating too.
    [HideInInspector] public GameObject myWalkTarget;
    [HideInInspector] public NavMeshObstacle myWalkTargetObstacle;
    [HideInInspector] public NavMeshAgent agent;
    [HideInInspector] public Animator myAnimator;
    public BrainStates brainStates;
    public IHumanState currentState;
    [Header("reactions")]
    public ReactionSet defaultReactionSet;
    public ReactionSet defaultTwoHandedReactionSet;
    [Range(0, 1)] public float minTwoHandedReactionDistance;
    public AnimationPerformerGroup jobPerformerGroup;
    public AnimationPerformerGroup reactionPerformerGroup;
    public VoiceData voiceData;
    [HideInInspector] public List<Destination> myDestinations;
    [HideInInspector] public List<Job> myJobs;
    [HideInInspector] public PropGroup[] myTruckJobGroups;
    [HideInInspector] public List<GuardZone> myGuardZones;
    [HideInInspector] public Transform leftHand;
    [HideInInspector] public Transform rightHand;
    [HideInInspector] public Transform head;
    [HideInInspector] public Transform hips;
    [HideInInspector] public Transform root;
    public Transform fallbackThrowPosition;
    public GameObject walkTargetPrefab;
    [HideInInspector] public GameObject lookTarget;
    /// <summary>
    /// True when the target is an object to reach for. The SetTarget overloads set it, and Sleeves
    /// bends and pauses to pick up only while it is true.
    /// </summary>
    [HideInInspector] public bool reaching;
    [HideInInspector] public Folk myself;
    [HideInInspector] public AimIK aimIK;
    [HideInInspector] public FullBodyBipedIK ik;
    public Senses senses;
    public Knows knows;
    public Does does;
    public Body body;
    public Pockets pockets;
    public Decides decides;
    [HideInInspector] public Emotes emotes;
    [HideInInspector] public Imagines imagines;
    [HideInInspector] public Wettable wettable;
    public FollowThrough followThrough;
    [HideInInspector] public Holder holder;
    public MusicContributor musicContributor;
    public Punctuates punctuates;

    /// <summary>
    /// Zero means fully active, so Update runs senses, knows and decides every frame; any other
    /// value switches to culling or staggered updates.
    /// </summary>
    [HideInInspector] public int currentCullingLayer = 0;
    /// <summary>
    /// Slot for staggered updates: when culled but not safe to cull, thinking runs only on frames
    /// where Time.frameCount modulo the brain count equals this value.
    /// </summary>
    [HideInInspector] public int myUpdateFrame;

    /// <summary>
    /// Reports whether the current kind of wetness distresses humans.
    /// </summary>
    public bool wet => wettable.kindsOfWet.distressHumans;
    public bool logVerbose => specificPerson.useVerboseLogging;
    public Folk folk => specificPerson.who;
    public bool avoidVisiting;
    /// <summary>
    /// Never safe while the character's area is the one AreaTracker recorded most recently; in any
    /// other area it is safe only once the character is idle.
    /// </summary>
    public bool isSafeToCull
    {
        get
        {
            if (AreaTracker.mostRecentArea == specificPerson.area)
            {
                return false;
            }
            return isIdle;
        }
    }
    public float casualSpeed = 0.675f;
    public float hurriedSpeed = 1.8f;
    public float pickUpRange = 0.225f;
    public LayerMask layerMask;
    public Transform headParticles;
    public GooseFoot footstepperL;
    public GooseFoot footstepperR;
    [HideInInspector]  public SpecificPerson specificPerson;
    [HideInInspector] public List<ReactionState> allReactionStates;
    public Action<PeckSwitch> onLockout;
    public Action<PeckSwitch> onLockoutOver;
    [HideInInspector]  public bool isSupportingGooseMusic = false;

    public bool ignoreAsCameraTarget = false;
    public bool isIdle = false;
    public bool allowTruckJobs = true;
    public bool allowVisiting = true;
    public bool allowPropJobs = true;

    private void Awake()
    {
        // This list also sets the divisor for the staggered update in Update.
        GameCollections.Instance.allBrains.Add(this);
        // Added at runtime, so the wet property depends on Awake having run.
        wettable = gameObject.AddComponent<Wettable>();
        myGuardZones = new List<GuardZone>();
    }

    /// <summary>
    /// Must run before Start, because Start and Update use objects created here. Bone paths are
    /// fixed strings into the rig under the animator, so a renamed bone makes Find return null and
    /// the lines that use it throw.
    /// </summary>
    public void BuildBody()
    {
        specificPerson = GetComponentInChildren<SpecificPerson>();
        // Each footstepper is parented to its foot bone and has its local transform reset, so it
        // follows the foot exactly.
        footstepperL.transform.parent = specificPerson.animator.transform.Find("skellington/Bone/hips/leg-upper_L/Leg-lower_L/foot_L/footLComponents");
        footstepperL.transform.localPosition = Vector3.zero;
        footstepperL.transform.localRotation = Quaternion.identity;
        footstepperL.transform.localScale = Vector3.one;
        footstepperR.transform.parent = specificPerson.animator.transform.Find("skellington/Bone/hips/leg-upper_R/Leg-lower_R/foot_R/footRComponents");
        footstepperR.transform.localPosition = Vector3.zero;
        footstepperR.transform.localRotation = Quaternion.identity;
        footstepperR.transform.localScale = Vector3.one;
        // This is a global NavMesh setting shared by every agent, not a per-brain one.
        NavMesh.pathfindingIterationsPerFrame = 100000;
        allReactionStates = new List<ReactionState>();
        holder = GetComponent<Holder>();
        agent = GetComponent<NavMeshAgent>();
        myAnimator = specificPerson.animator;
        aimIK = specificPerson.GetComponent<AimIK>();
        ik = specificPerson.GetComponent<FullBodyBipedIK>();
        // Two solver iterations keep IK cost low per character, and the head keeps its full mapped
        // rotation.
        ik.solver.headMapping.maintainRotationWeight = 1;
        ik.solver.iterations = 2;
        aimIK.solver.maxIterations = 2;
        imagines = GetComponent<Imagines>();
        leftHand = specificPerson.animator.transform.Find("skellington/Bone/hips/spine/chest/collar_L/arm-upper_L/arm-lower_L/arm-lower_L_001");
        rightHand = specificPerson.animator.transform.Find("skellington/Bone/hips/spine/chest/collar_R/arm-upper_R/arm-lower_R/arm-lower_R_001");
        head = specificPerson.animator.transform.Find("skellington/Bone/hips/spine/chest/neck/head");
        // The hips double as the default look target.
        lookTarget = specificPerson.animator.transform.Find("skellington/Bone/hips").gameObject;
        hips = lookTarget.transform;
        root = specificPerson.animator.transform.Find("skellington/Bone");
        headParticles.parent = head;
        headParticles.localPosition = Vector3.zero;
        headParticles.localRotation = Quaternion.identity;
        headParticles.localScale = Vector3.one;
        // There is one walk-target object per character, parented under the shared people group.
        // SetTarget(Vector3) moves it rather than creating new targets.
        myWalkTarget = Instantiate(walkTargetPrefab, GameManager.instance.generatedGroups.people);
        myWalkTarget.gameObject.name = specificPerson.gameObject.name + "walk target";
        myWalkTargetObstacle = myWalkTarget.GetComponent<NavMeshObstacle>();
        myTruckJobGroups = specificPerson.truckJobGroups;
        followThrough = new FollowThrough();
        senses.Initialize(this);
        does = new Does(this);
        brainStates = new BrainStates(this);
        body.Initialize(this);
        pockets = new Pockets(this);
        musicContributor = new MusicContributor();
        musicContributor.hasSpecificArea = true;
        musicContributor.specificArea = specificPerson.area;
        // Random.Range with ints excludes the upper bound, so the priority shifts by -10 to 9. For
        // example, 50 becomes somewhere from 40 to 59, which varies which agent yields when two
        // meet.
        agent.avoidancePriority = agent.avoidancePriority + UnityEngine.Random.Range(-10, 10);
        // Off-mesh links are not crossed automatically, so crossing them is left to code outside
        // the agent.
        agent.autoTraverseOffMeshLink = false;
    }

    private void Start()
    {
        knows = new Knows(this);
        decides = new Decides(this);
        myJobs = new List<Job>();

        // Preloads the put-away clip of every known item whose current home has a job, so those
        // animations are ready before use.
        foreach (KnowsProp prop in knows.knowsItems)
        {
            if (prop.currentHome.putAwayWithJob != null && prop.currentHome.putAwayWithJob.job)
            {
                jobPerformerGroup.PreloadClip(prop.currentHome.putAwayWithJob.job.clip);
            }
        }

        // Jobs are matched by owner against myself, so only this character's prop jobs are kept
        // and have their clips preloaded.
        foreach (Job job in GameCollections.Instance.allPropJobs)
        {
            if (job.owner == myself)
            {
                myJobs.Add(job);
                jobPerformerGroup.PreloadClip(job.clip);
            }
        }

        // Applied once after all PreloadClip calls for the group; the reaction group below follows
        // the same pattern.
        jobPerformerGroup.ApplyPreloads();
        reactionPerformerGroup.PreloadClip(brainStates.reactionHeardNoise.parts.clip);
        reactionPerformerGroup.PreloadClip(brainStates.reactionFoundYou.parts.clip);
        reactionPerformerGroup.PreloadClip(brainStates.reactionDustOff.parts.clip);
        reactionPerformerGroup.PreloadClip(brainStates.reactionTakenAback.parts.clip);
        reactionPerformerGroup.PreloadClip(brainStates.reactionStartled.parts.clip);
        reactionPerformerGroup.PreloadClip(brainStates.reactionTheftShock.parts.clip);
        reactionPerformerGroup.PreloadClip(brainStates.reactionSnatchFromGoose.parts.clip);
        reactionPerformerGroup.ApplyPreloads();

        myDestinations = new List<Destination>();
        // Destinations are filtered the same way, by owner.
        foreach (Destination dest in GameCollections.Instance.allDestinations)
        {
            if (dest.owner == myself)
            {
                myDestinations.Add(dest);
            }
        }
    }

    public delegate void HonkEvent(HearAtDistance hearAtDistance);

    public HonkEvent onHonk;

    /// <summary>
    /// Targeting a game object sets reaching, so Sleeves treats it as something to pick up.
    /// </summary>
    public void SetTarget(GameObject thing)
    {
        target = thing;
        reaching = true;
    }

    /// <summary>
    /// Walking to a point reuses the single walk-target object, so each call moves it and replaces
    /// any earlier point.
    /// </summary>
    public void SetTarget(Vector3 position)
    {
        target = myWalkTarget;
        myWalkTarget.transform.position = position;
        reaching = false;
    }

    /// <summary>
    /// Same as the overload above, but the caller chooses whether the point counts as a reach.
    /// </summary>
    public void SetTarget(Vector3 position, bool reach)
    {
        target = myWalkTarget;
        myWalkTarget.transform.position = position;
        reaching = reach;
    }

    [HideInInspector] public Vector3 cachedPosition;
    private void Update()
    {
        // Cached first, so the subsystems below, and helpers such as RotationDirection and Sitter,
        // read one position for the whole frame.
        cachedPosition = transform.position;

        if (currentCullingLayer == 0)
        {
            senses.UpdateHeadCache();
            knows.Update();
            decides.Update();
        }
        else if (isSafeToCull)
        {
            // A culled brain that is safe to cull is handed to CullingManager instead of thinking.
            CullingManager.Instance.Cull(gameObject, true);
        }
        else
        {
            // Example: with 8 brains and myUpdateFrame 3, this branch runs on frames 3, 11, 19 and
            // so on, so the brain thinks once every 8 frames.
            if (Time.frameCount % GameCollections.Instance.allBrains.Count == myUpdateFrame)
            {
                senses.UpdateHeadCache();
                knows.Update();
                decides.Update();
            }
        }

        // The state machine and body run every frame regardless of culling, so animation and
        // movement continue.
        brainStates.Update();
        body.Update();

        musicContributor.UpdateAsBrain(this);
        // Copied from the agent every frame, so layerMask follows its current walkable areas.
        layerMask = agent.areaMask;
    }

    private void LateUpdate()
    {
        body.LateUpdate();
    }

    public void PlayParticleOfHeldItem(int id)
    {
        // Dereferences holder.holding directly, so something must be held when this is called.
        holder.holding.animationParticlePlayer.PlayParticle(id);
    }

    void OnDrawGizmosSelected()
    {
        if (target)
        {
            Gizmos.DrawLine(transform.position, target.transform.position);
            GizmoHelper.DrawString("brain.target", target.transform.position, Gizmos.color);
        }
        // knows stays null until Start has run, so the knowledge gizmos are skipped before then.
        if (knows != null)
        {
            Gizmos.color = new Color(0.9f, 0.4f, 0);
            Gizmos.DrawWireCube(knows.closestKnowsGoose.assumedPosition, Vector3.one * 0.1f);
            Gizmos.DrawWireSphere(knows.closestKnowsGoose.assumedPosition, 0.1f);
            GizmoHelper.DrawString("GooseAssumedPos", knows.closestKnowsGoose.assumedPosition, Gizmos.color);
            Gizmos.color = Color.yellow;
            foreach (KnowsProp prop in knows.knowsItems)
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawWireCube(prop.assumedPosition, Vector3.one * 0.1f);
                Gizmos.DrawLine(prop.assumedPosition, prop.prop.transform.position);
                if (prop.currentHome)
                {
                    // Home lines are cyan, faded to 20% alpha when the item needs no tidying.
                    var c = Color.cyan;
                    if (!prop.needsTidying)
                    {
                        c.a = 0.2f;
                    }
                    Gizmos.color = c;
                    Gizmos.DrawLine(prop.assumedPosition, prop.currentHome.transform.position);
                }
            }

            senses.OnDrawGizmosSelected();
        }
    }

    private void OnEnable()
    {
        punctuates.OnEnable();
    }

    public void OnDestroy()
    {
        musicContributor.OnDestroy();
    }
}
