using UnityEngine;

/// <summary>
/// A switch that the goose pecks or a person uses. It drives the SwitchSystem it sits on (or
/// under), and only when its conditions let the user through.
/// </summary>
public class PeckSwitch : MonoBehaviour
{
    [HideInInspector] public SwitchSystem switchSystem;
    public SwitchCondtions conditions;

    [Header("Goose")]
    public bool notForGoose; //people can still use it, but the beak never looks for it

    [Header("Human Use")]
    public Folk owner; //the person who knows this switch and sets it right
    public PropReference key; //a prop the person must hold to use the switch
    public JobReference jobReference; //a job the person does instead of using the switch by hand
    public float humanUseTime; //seconds the person stays at the switch after using it
    public int subPriority;
    [HideInInspector] public Prop tidyThisPropToDealWithSwitch; //set at runtime when a prop is in the way of the switch

    [Header("Perception")]
    public bool doesntRequirePerception;
    public bool mustBeSeenWithCast;

    [Header("Reaction")]
    public bool shouldCauseShock;
    public Ideal ideal;
    public ReactionSet.ReactionParts reactionOverride;

    /// <summary>
    /// The key, or else the prop of the switch's job: whatever the person needs in hand.
    /// </summary>
    public Prop keyOrJobKey {
        get {
            if (key.prop != null) {
                return key.prop;
            }
            if (jobReference.job != null) {
                return jobReference.job.propReference.prop;
            }
            return null;
        }
    }

    /// <summary>
    /// The current state's status as a number: acceptable 0, bad 1, urgent 2, top priority 3.
    /// </summary>
    public int currentStatePriority {
        get { return (int)switchSystem.GetCurrentState().status; }
    }

    void Awake()
    {
        // The system is found in Awake because people read its state when they get to know the
        // switch, which can be before this Start.
        switchSystem = GetComponentInParent<SwitchSystem>();
        conditions.Initialize(this);

        GameCollections.Instance.allPeckSwitches.Add(this);
        if (!notForGoose) {
            GameCollections.Instance.allBeakablePeckSwitches.Add(this);
        }
    }

    void Start()
    {
        key.Initialize();
        jobReference.Initialize();
    }

    /// <summary>
    /// A negative specific state (-1) matches every state.
    /// </summary>
    public static bool DoesSpecificStateMatch(int specificState, int stateNumber)
    {
        return specificState < 0 || specificState == stateNumber;
    }

    public void Peck()
    {
        Peck(null, -1);
    }

    public void Peck(SwitchUser switchUser)
    {
        Peck(switchUser, -1);
    }

    /// <summary>
    /// Sets the switch to state, or cycles to the next state when state is negative. Nothing
    /// happens unless the user meets the switch's conditions.
    /// </summary>
    public void Peck(SwitchUser switchUser, int state)
    {
        if (!conditions.MeetsAllCondtions(switchUser)) {
            return;
        }
        if (state < 0) {
            switchSystem.Peck(switchUser);
        } else {
            switchSystem.SetState(state, switchUser);
        }
    }

    public bool SwitchIsActive()
    {
        return isActiveAndEnabled;
    }

    public bool IsInBadState()
    {
        return switchSystem.IsInBadState();
    }

    public bool isUrgent()
    {
        return switchSystem.GetCurrentState().status >= SwitchStatus.urgent;
    }

    /// <summary>
    /// The switch's job, unless it belongs to somebody else; then the person works the switch by
    /// hand.
    /// </summary>
    public Job GetJobForMe(Brain brain)
    {
        Job job = jobReference.job;
        if (job != null && job.owner != Folk.none && job.owner != brain.myself) {
            return null;
        }
        return job;
    }
}
