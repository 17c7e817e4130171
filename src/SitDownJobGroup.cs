/*
 * Links the jobs of one seat: a sit-down job, a stand-up job with an optional rushed variant, and
 * other child jobs done while seated. Awake tags those other child jobs with this group and warns
 * about positions that differ from the sit-down job's. Start resolves references and can snap a
 * starting folk into the seat. The remaining methods choose stand-up jobs and per-prop reaction
 * sets, and peck switches on sitting and standing.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// a collection of jobs that happen in the same place, but the folk change poses.
/// think of a chair or bike, naked can come over and mount.
/// there would be 2 idle job assets in this script, one that holds the posed
/// and the other that is naked.
/// </summary>
public class SitDownJobGroup : MonoBehaviour
{
    [Header("Required")]
    public Job sitDown;
    public Job standUp;
    public AnimationClip sitIdleClip;

    [Header("Optional")]
    public Job standUpRushed;

    public ReactionSet customReactionSet;

    [HideInInspector]
    public SitDownSpecialProp[] specialProps;

    public FolkReference startsHere;

    [Header("Switch Triggers")]
    public SwitchReference sitDownSwitch;
    public SwitchReference standUpSwitch;

    void Awake()
    {
        // GetComponentsInChildren also returns jobs on this GameObject itself.
        var jobs = GetComponentsInChildren<Job>();

        int countOfOtherJobs = 0;
        foreach (var item in jobs)
        {
            // Every child job except the three named ones gets this group, which JobIsMine later
            // checks.
            if (item != sitDown && item != standUp && item != standUpRushed)
            {
                item.sitDownJobGroup = this;
                countOfOtherJobs++;
            }
        }

        // sitDown and standUp are read here and below, so both have to be assigned; standUpRushed
        // may be null.
        var position = sitDown.transform.position;

        if (standUp.transform.position != position)
        {
            Debug.LogWarning($"{standUp} position does not match other items in sit down group");
        }

        foreach (var item in jobs)
        {
            // Unity's Vector3 comparison is approximate, so tiny float differences do not warn;
            // the check only logs and never moves anything.
            if (item.transform.position != position)
            {
                Debug.LogWarning($"{item} position does not match other items in sit down group");
            }
        }
    }

    void Start()
    {
        foreach (var item in specialProps)
        {
            item.Initialize();
        }

        sitDownSwitch.Initialize();
        standUpSwitch.Initialize();

        startsHere.Initialize();
        // Only a folk that resolved to a brain is seated; startsHere may be left empty.
        if (startsHere.brain)
        {
            startsHere.brain.body.sitter.SnapToSitting(this);
        }
    }

    public void OnSit(Brain brain)
    {
        // A switch is pecked only if the reference resolved one.
        if (sitDownSwitch.peckSwitch)
        {
            sitDownSwitch.peckSwitch.Peck(brain.body.switchUser, -1);
        }
    }

    public void OnStand(Brain brain)
    {
        if (standUpSwitch.peckSwitch)
        {
            standUpSwitch.peckSwitch.Peck(brain.body.switchUser, -1);
        }
    }

    public Job GetStandUpJob(bool rushed)
    {
        // Falls back to standUp when no rushed job is set.
        if (rushed && standUpRushed != null)
        {
            return standUpRushed;
        }

        return standUp;
    }


    public ReactionSet GetReactionSet(Prop prop)
    {
        var specialProp = GetSpecialProp(prop);

        // GetSpecialProp returns an empty struct for an unknown prop; its null reactionSet falls
        // through to customReactionSet, which may itself be null.
        if (specialProp.reactionSet != null) //we have special reaction set for it
        {
            return specialProp.reactionSet;
        }

        return customReactionSet;
    }

    public SitDownSpecialProp GetSpecialProp(Prop prop)
    {
        foreach (var item in specialProps)
        {
            if (item.propReference.prop == prop)
            {
                return item;
            }
        }

        // With no match, a default struct whose fields are all null is returned instead of null.
        return new SitDownSpecialProp();
    }

    public bool JobIsMine(Job job)
    {
        // Tagged child jobs plus the three named jobs count as members.
        return job.sitDownJobGroup == this || job == sitDown || job == standUp || job == standUpRushed;
    }
}
