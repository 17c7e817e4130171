/*
 * A spot a goose can enter to hold a pose; it registers itself with GameCollections, tracks the
 * occupying goose and fires optional peck switches on entry and exit. The occupant is shooed out
 * when the parent prop is thrown with a launch effect that dislodges poses, or when a brain-backed
 * switch user sets its state. Leaving a pose marked exitingIsScary makes brains that see their
 * closest known goose within 2 units want their goose-in-a-box reaction. Start initializes the
 * switch and reference fields these paths use.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoosePose : MonoBehaviour, ISwitchEffect
{
    [HideInInspector]
    public Goose currentOccupant;

    public AnimationClip clip;

    public enum ImpressionType
    {
        Normal,
        Hidden,
        Disguised,
    };
    public ImpressionType impressionType;

    [HideInInspector]
    public Prop parentProp;

    /// <summary>
    /// Checked in order: explicit block, then zone membership if a zone is set, otherwise a squared
    /// distance under 0.5, about 0.71 units.
    /// </summary>
    public bool GooseIsCloseEnoughToEnter(Goose goose)
    {
        if(gooseCantEnter)
        {
            return false;
        }
        if (gooseZone)
        {
            return gooseZone.geese.Contains(goose);
        }
        return (goose.transform.position - transform.position).sqrMagnitude < 0.5f;
    }

    public PropHomeReference disguiseLooksLikeThis;

    public bool honksCanBeSeen;

    public bool gooseCantExit;
    public bool hidesPlayerIcon;

    [Header("entering")]
    public bool gooseCantEnter;
    public GooseZone gooseZone;

    public bool exitingIsScary;
    public bool beakFirstPriority;

    //dislodging
    [Header("dislodging")]
    [Header("can be used as switch effect to dislodge")]
    public JobReference dislodgeJob;
    public Transform shooAim;
    public List<Folk> dislodgers;

    void Awake()
    {
        GameCollections.Instance.allGoosePoses.Add(this);
    }
    void Start()
    {
        parentProp = GetComponentInParent<Prop>();
        if (parentProp)
        {
            parentProp.propEvents.onThrow += DislodgeDuringThrow;
        }
        enterPoseSwitch.Initialize();
        exitPoseSwitch.Initialize();
        disguiseLooksLikeThis.Initialize();
        dislodgeJob.Initialize();
        foreach (var a in animationEventSwitches)
        {
            a.Initialize();
        }

        if (disguiseLooksLikeThis.propHome)
        {
            // Stores this pose on the referenced prop home.
            disguiseLooksLikeThis.propHome.disguiseGoosePose = this;
        }
    }

    public void DislodgeDuringThrow(Prop prop, Vector3 direction, PropLaunchEffect propLaunchEffect)
    {
        if (propLaunchEffect.dislodgesPoses)
        {
            if (currentOccupant)
            {
                currentOccupant.Shoo(direction);
            }
        }
    }

    [Header("switch triggers")]
    public SwitchReference enterPoseSwitch;
    public SwitchReference exitPoseSwitch;
    public SwitchReference[] animationEventSwitches;

    public void OnEnterPose(Goose goose)
    {
        if (enterPoseSwitch.peckSwitch != null)
        {
            enterPoseSwitch.peckSwitch.Peck(goose.switchUser, -1);
        }
        currentOccupant = goose;
    }

    public void OnExitPose(Goose goose)
    {
        if (exitPoseSwitch.peckSwitch != null)
        {
            exitPoseSwitch.peckSwitch.Peck(goose.switchUser, -1);
        }
        currentOccupant = null;

        if (exitingIsScary)
        {
            foreach (var b in GameCollections.Instance.allBrains)
            {
                // The test uses each brain's closest known goose, which need not be the one
                // leaving; the reaction is then aimed at the leaving goose through GetKnowsGoose.
                if (b.knows.closestKnowsGoose.isSeen && b.knows.closestKnowsGoose.assumedDistance < 2f)
                {
                    b.brainStates.reactionGooseInABox.isDesired = true;
                    b.brainStates.reactionGooseInABox.specificKnowsGoose = b.knows.GetKnowsGoose(goose);
                }
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(0.2f, 0.9f, 0.6f, 1);
        Gizmos.DrawWireCube(transform.position, Vector3.one * 0.5f);
        Gizmos.DrawRay(transform.position, transform.forward * 0.5f);
        Gizmos.DrawWireSphere(transform.position, 0.1f);
    }

    /// <summary>
    /// The state value is not read; any call from a switch user with a brain shoos the occupant.
    /// </summary>
    public void SetState(int state, SwitchUser switchUser)
    {
        var brain = switchUser.brain;
        if (brain == null)
        {
            Debug.LogWarning(this + " requires human switch user");
            return;
        }
        if (currentOccupant)
        {
            // The shoo targets the occupant, aimed from the occupant toward
            // shooAim.
            currentOccupant.Shoo(shooAim.position - currentOccupant.transform.position);
        }
    }

    public void OnDisable()
    {
        // The occupant's poser is deactivated only while this object is still active in the
        // hierarchy.
        if (currentOccupant && gameObject.activeInHierarchy)
        {
            currentOccupant.goosePoser.Deactivate();
        }
    }
}
