/*
 * Lets the goose snap into pose spots. Each frame Update tracks how long the stick has been idle,
 * scans the registered poses for ones the goose may enter, shows the highlighter on them, and
 * enters one once the entry rule is met. Activate parents the goose to the pose, makes its
 * rigidbody kinematic, moves its layers from the player layer to the nothing layer and registers
 * it on any parent prop. Deactivate undoes each of these steps. Initialize has to run first, since
 * it caches the goose, the layer indices and the interpolation mode that Deactivate restores.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GoosePoser
{
    private Goose goose;
    private AnimationPerformer animationPerformer;
    [HideInInspector]
    public GoosePose currentPose;
    /// <summary>
    /// Seconds the stick has stayed idle while nothing else is pecked. Wait entry fires once this
    /// passes 1 second, and Deactivate zeroes it so a goose that just left a pose needs another
    /// full second before re-entering.
    /// </summary>
    private float timeAtZero;
    /// <summary>
    /// Parent captured at Initialize and restored by Deactivate, since Activate reparents the goose
    /// under the pose.
    /// </summary>
    private Transform originalParent;
    private int layerGoose;
    private int layerNothing;

    /// <summary>
    /// Prop above the current pose, if any, kept so Deactivate removes the goose from the same
    /// attached bodies list it was added to.
    /// </summary>
    private Prop parentProp;

    public EntryType entryType;

    /// <summary>
    /// Wait enters after the stick is idle over 1 second, Button on a Beak press, WaitOrButton on
    /// either, and Forced as soon as a pose qualifies.
    /// </summary>
    public enum EntryType { Wait, Forced, Button, WaitOrButton}

    public PriorityType priority;

    /// <summary>
    /// BeakFirst lets a beak target in reach suppress pose entry and reset the idle timer;
    /// PoseFirst instead raises blockBeak while a pose without beakFirstPriority is highlighted.
    /// </summary>
    public enum PriorityType { BeakFirst, PoseFirst}

    public bool allowButtonToExit;

    [HideInInspector]
    public bool blockBeak;

    [HideInInspector]
    public RigidbodyInterpolation defaultInterpolationMode;

    public bool poserActive { get {
            return currentPose != null;
        } }

    public GoosePose.ImpressionType impressionType {  get {
            if (!poserActive)
            {
                return GoosePose.ImpressionType.Normal;
            }
            return currentPose.impressionType;
        } }

    /// <summary>
    /// False only while in a pose whose honks can be seen and the goose just quacked; with no pose
    /// it is always true.
    /// </summary>
    public bool isWellDisguised { get {
            if (currentPose && currentPose.honksCanBeSeen && goose.justQuacked)
            {
                return false;
            }
            return true;
        } }

    public void Initialize(Goose goose, Jukebox jukebox)
    {
        this.goose = goose;
        animationPerformer = new AnimationPerformer(jukebox, "Posing", "placeholderGoosePose");
        // The highlighter is detached from the goose so it can sit in world space at a pose with
        // unit scale and no rotation.
        goose.goosePoseHighlighter.transform.parent = null;
        goose.goosePoseHighlighter.transform.localScale = Vector3.one;
        goose.goosePoseHighlighter.transform.localRotation = Quaternion.identity;

        originalParent = goose.transform.parent;
        layerGoose = LayerMask.NameToLayer("Player");
        layerNothing = LayerMask.NameToLayer("Nothing");

        defaultInterpolationMode = goose.rb.interpolation;
    }

    /// <summary>
    /// Walks the hierarchy depth first and swaps only objects currently on fromLayer, so children
    /// on other layers keep theirs. A child that carries its own Rigidbody stops the walk for its
    /// whole branch; the goose root is exempt from that check.
    /// </summary>
    void SetLayerRecursive(Transform transform, int fromLayer, int toLayer)
    {
        // don't try to pull on rigidbodies due to my bad json serialized bullshit.
        if (transform != goose.transform && transform.GetComponent<Rigidbody>() != null) { return; }

        if (transform.gameObject.layer == fromLayer) { transform.gameObject.layer = toLayer; }
        foreach (Transform child in transform)
        {
            SetLayerRecursive(child, fromLayer, toLayer);
        }
    }

    /// <summary>
    /// Drops anything held, swaps to the pose state, reparents the goose to the pose and makes its
    /// rigidbody kinematic with no interpolation, so PoseState can move it into place through
    /// MovePosition.
    /// </summary>
    public void Activate(GoosePose goosePose)
    {
        if (goose.holder.holding) { goose.holder.Drop(); }
        currentPose = goosePose;

        goose.SwapToState(goose.poseState);
        goose.ClearToggleButtons();

        goose.transform.parent = goosePose.transform;
        goose.rb.isKinematic = true;
        goose.rb.interpolation = RigidbodyInterpolation.None;

        SetLayerRecursive(goose.transform, layerGoose, layerNothing);

        goosePose.OnEnterPose(goose);

        parentProp = goosePose.GetComponentInParent<Prop>();
        if (parentProp != null)
        {
            parentProp.propPhysics.attachedBodies.Add(goose.transform);
        }

        // The clip is requested and applied, and the camera helper's LateUpdate called, right away
        // so the pose shows on this frame rather than the next.
        animationPerformer.Request(currentPose.clip);
        animationPerformer.Update();
        goose.gooseCameraHelper.LateUpdate();
    }

    /// <summary>
    /// Under PoseFirst, blockBeak is only raised here and only cleared in SetHighlighterOff.
    /// </summary>
    public void SetHighlighterOn(GoosePose goosePose)
    {
        goose.goosePoseHighlighter.SetActive(true);
        goose.goosePoseHighlighter.transform.position = goosePose.transform.position;

        if (priority == PriorityType.PoseFirst && !goosePose.beakFirstPriority)
        {
            blockBeak = true;
        }
    }

    public void SetHighlighterOff()
    {
        goose.goosePoseHighlighter.SetActive(false);
        blockBeak = false;
    }

    /// <summary>
    /// True when the pose is active, the goose isn't dragging, the pose is within 1 unit (compared
    /// squared) and less than 90 degrees off the goose's forward. Example: a pose 0.8 units
    /// straight ahead gives 0.64 &lt; 1 and angle 0, so true.
    /// </summary>
    public bool ShouldHighlight(GoosePose goosePose)
    {
        float seekDistance = 1f;
        if (goosePose.isActiveAndEnabled && goose.dragger.active == false)
        {
            if ((goose.transform.position - goosePose.transform.position).sqrMagnitude < seekDistance * seekDistance)
            {
                if (Vector3.Angle(goose.transform.forward, goosePose.transform.position - goose.transform.position) < 90f)
                {
                   
                    return true;
                }
            }
        }
        return false;
    }

    public void UpdateHighlighter()
    {
        
    }

    /// <summary>
    /// Expects an active pose: currentPose is used by OnExitPose before it is cleared.
    /// </summary>
    public void Deactivate()
    {
        timeAtZero = 0f;
        goose.SwapToState(goose.normalState);
        currentPose.OnExitPose(goose);
        goose.ClearToggleButtons();

        if (parentProp != null)
        {
            parentProp.propPhysics.attachedBodies.Remove(goose.transform);
            parentProp = null;
        }

        currentPose = null;

        // Restores the kinematic flag, interpolation and parent captured before posing, then moves
        // layers from nothing back to player, mirroring Activate.
        goose.rb.isKinematic = false;
        goose.rb.interpolation = defaultInterpolationMode;
        goose.transform.parent = originalParent;

        SetLayerRecursive(goose.transform, layerNothing, layerGoose);
        
    }

    public void Update()
    {
        // The stick counts as idle below magnitude 0.1, compared squared.
        bool playerWantsToStay = goose.stickAim.sqrMagnitude < 0.1f * 0.1f;
        bool shouldIgoToPose = false;

        bool beakInReach = goose.gooseBeak.inReach;
        bool peckingOtherThing = goose.dragger.active || goose.holder.heldHandle;

        // Under BeakFirst a beak target in reach counts as pecking, which resets the timer and
        // skips the pose scan below.
        if (priority == PriorityType.BeakFirst && beakInReach)
        {
            peckingOtherThing = true;
        }

        // The idle timer only grows while the stick is idle and nothing is pecked; either stick
        // movement or pecking zeroes it.
        if (peckingOtherThing)
        {
            timeAtZero = 0f;
        }
        else if (playerWantsToStay) {
            timeAtZero += Time.deltaTime;
        }
        else
        {
            timeAtZero = 0f;
        }

        if (currentPose != null)
        {
            animationPerformer.Request(currentPose.clip);

            // The Beak button exits only when allowButtonToExit is set and the pose allows
            // leaving.
            if (allowButtonToExit && !currentPose.gooseCantExit && goose.player.GetButtonDown(RewiredConsts.Action.Beak))
            {
                Deactivate();
            }

        }
        else
        if (peckingOtherThing == false)
        {
            // Every qualifying pose calls SetHighlighterOn and moves the highlighter to itself, so
            // if none enters this frame the last qualifying pose in collection order is the one
            // shown. Returning after Activate skips the highlighter-off and the final performer
            // Update, which Activate already ran.
            foreach (GoosePose pose in GameCollections.Instance.allGoosePoses)
            {
                // A beakFirstPriority pose steps aside whenever the beak has something in reach.
                bool poseWantsToBlockOtherThings = pose.beakFirstPriority && beakInReach;

                if (pose.isActiveAndEnabled
                    && !poseWantsToBlockOtherThings
                    && pose.currentOccupant == null
                    && pose.GooseIsCloseEnoughToEnter(goose))
                {
                    SetHighlighterOn(pose);
                    shouldIgoToPose = true;
                    if (entryType == EntryType.WaitOrButton)
                    {
                        if (timeAtZero > 1f)
                        {
                            Activate(pose);
                            return;
                        }
                        else if (goose.player.GetButtonDown(RewiredConsts.Action.Beak))
                        {
                            Activate(pose);
                            return;
                        }
                    }
                    else if (entryType == EntryType.Wait)
                    {
                        if (timeAtZero > 1f)
                        {
                            Activate(pose);
                            return;
                        }
                    }
                    else if (entryType == EntryType.Button)
                    {
                        if (goose.player.GetButtonDown(RewiredConsts.Action.Beak))
                        {
                            Activate(pose);
                            return;
                        }
                    }
                    else
                    {
                        Activate(pose);
                        return;
                    }
                }
            }
        }

        // Hidden only when no pose qualified this frame, which also clears blockBeak.
        if (!shouldIgoToPose)
        {
            SetHighlighterOff();
        }

        animationPerformer.Update();
    }

    /// <summary>
    /// Animation event handler that pecks the switch indexed by the event's int parameter, but only
    /// when the event came from the current pose's clip, so events from other clips are ignored.
    /// </summary>
    public void UseSwitchOfPose(AnimationEvent animationEvent)
    {
        if (!poserActive) { return; }

        if (currentPose.clip == animationEvent.animatorClipInfo.clip)
        {
            currentPose.animationEventSwitches[animationEvent.intParameter].peckSwitch.Peck(goose.switchUser, -1);
        }
    }
}
