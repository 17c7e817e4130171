/*
 * Runs the finale credits: a SwitchEventManager event starts an Animator sequence whose animation
 * events call back into the camera methods to cut between people. Starting bars every brain from
 * visiting the finale area, hides the in-game UI, turns off decorations and switches music.
 * SetCameraToFinal undoes the visiting ban, camera override, damping and UI, and fires the trigger
 * that jumps the animator to the end. When the credits menu reports it is over, JumpToCreditsOver
 * ends at once and sets shouldHurryUp, so any later camera animation event repeats the ending
 * instead of moving the camera.
 */
using UnityEngine;
using System.Linq;

public class FinaleCreditsSequence : MonoBehaviour
{
    // this is the name of the event that triggers the finale sequence, usually from an Action puzzle
    public string beginSequenceEventName;
    public CreditsMenu finaleCredits;

    // this is the name of the event in the Switch Puzzle system to mark the Goal
    public string awardGoalEventName;

    [Header("camera tuning")]
    public float customCameraDampTime = -1;

    // these are triggers, so they have to have a case-sensitive match in the animator
    const string paramJumpToCreditsOver = "jumpToCreditsOver";
    const string paramStartSequence = "beginFinaleCreditsSequence";

    // these are the events to kill
    const string resetBellEventName = "resetGoldenBell";
    const string deactivateFinaleEventName = "deactivateFinale";

    public Animator myAnimator;
    public bool sequenceIsPlaying;
    public bool shouldHurryUp;

    [ManagedReferenceName]
    public string cameraRestingPosition;
    Transform cameraRestingTransform;
    public Folk[] peopleToWake;

    float defaultCameraDampTime;

    /// <summary>
    /// The resting camera transform is looked up once by its registered name and reused by
    /// SetCameraToRestingPosition.
    /// </summary>
    private void Start()
    {
        SwitchEventManager.AddListener(beginSequenceEventName, BeginSequence);
        finaleCredits.onCreditsOver += JumpToCreditsOver;
        cameraRestingTransform = GameCollections.GetRegisteredObject<Transform>(cameraRestingPosition);
    }

    /// <summary>
    /// Sets avoidVisiting on every brain in GameCollections, on or off together.
    /// </summary>
    public static void SetAvoidVisiting (bool value)
    {
        // prevent every person in the game from going to the finale area
        foreach (Brain b in GameCollections.Instance.allBrains)
        {
            b.avoidVisiting = value;
        }
    }

    public void BeginSequence()
    {
        // there are some audio events that will begin the sequence by accident and we
        // don't want them overlapping
        if (sequenceIsPlaying)
        {
            Debug.LogWarning("trying to start finale sequence again before the first has finished");
            return;
        }
        // Cleared so a new run is not cut short by the hurry flag left from a previous run.
        shouldHurryUp = false;
        sequenceIsPlaying = true;

        myAnimator.SetTrigger(paramStartSequence);
        SetAvoidVisiting(true);
        InGameUI.instance.enabled = false;

        // disable decorations
        SwitchEventManager.TriggerEvent(deactivateFinaleEventName);

        // stop ambiance music and play general finale music
        MusicMachine.instance.musicDecider.OnDeactivateFinale();
        MusicMachine.instance.musicDecider.PlayCreditsRun();

        foreach (var p in peopleToWake)
        {
            // Each listed person is resolved through GameCollections and woken so the culling
            // system does not leave them asleep during the sequence.
            CullingManager.Instance.WakeSpecificPerson(GameCollections.GetFolk(p));
        }
    }

    public void SetCameraToRestingPosition()
    {
        CameraManager cameraManager = GameManager.instance.cameraManager;
        // The current damp time is saved so ResetCameraDampening can put it back when the sequence
        // ends.
        defaultCameraDampTime = cameraManager.dampTime;
        if (customCameraDampTime > 0)
        {
            cameraManager.dampTime = customCameraDampTime;
        }

        cameraManager.cameraTargets.SetOverrideTarget(cameraRestingTransform.position);
    }

    public void AwardGoal()
    {
        SwitchEventManager.TriggerEvent(awardGoalEventName);
    }

    public void JumpToCreditsOver()
    {
        shouldHurryUp = true;
        SetCameraToFinal();
    }

    public void SetCameraToFinal()
    {
        sequenceIsPlaying = false;
        SetAvoidVisiting(false);
        CameraManager cameraManager = GameManager.instance.cameraManager;
        cameraManager.cameraTargets.ClearOverrideTarget();
        // CatchUp runs only when the follow target actually changes to the gardener.
        if (cameraManager.followWhenIdle != Folk.gardener)
        {
            cameraManager.followWhenIdle = Folk.gardener;
            cameraManager.CatchUp();
        }
        // Zeroing the offset and allowing secondary targets again reverses what
        // SetCameraTargetNoCut set for each cut.
        cameraManager.offset = new Vector3(0, 0, 0);
        cameraManager.cameraTargets.ignoreSecondaryTargets = false;
        ResetCameraDampening();
        InGameUI.SetHonkScreenShowing(true);
        myAnimator.SetTrigger(paramJumpToCreditsOver);
        InGameUI.instance.enabled = true;
    }

    public void StartCreditsScroll()
    {
        finaleCredits.gameObject.SetActive(true);
    }

    /// cuts to the camera target: used by all the animation events in the finale
    public void SetCameraTarget(AnimationEvent animationEvent)
    {
        // Once the credits are over, any camera animation event ends the sequence instead of
        // cutting.
        if (shouldHurryUp)
        {
            SetCameraToFinal();
            return;
        }
        CameraManager cameraManager = GameManager.instance.cameraManager;

        SetCameraTargetNoCut(animationEvent);
        cameraManager.CatchUp();
    }

    public void SetCameraTargetWithFastTransition(AnimationEvent animationEvent)
    {
        // Fades to black, moves the camera inside the callback while the screen is dark, then
        // fades back in with the same fast type.
        TransitionController.RequestTransition(true, delegate ()
        {
            SetCameraTarget(animationEvent);
            TransitionController.RequestTransition(false, null, TransitionController.TransitionType.FadeToBlackFast);
        }, TransitionController.TransitionType.FadeToBlackFast);
    }

    public void SetCameraTargetWithSlowTransition(AnimationEvent animationEvent)
    {
        // Same as the fast version, but both fades use the slow type.
        TransitionController.RequestTransition(true, delegate ()
        {
            SetCameraTarget(animationEvent);
            TransitionController.RequestTransition(false, null, TransitionController.TransitionType.FadeToBlackSlow);
        }, TransitionController.TransitionType.FadeToBlackSlow);
    }

    public void SetCameraTargetNoCut(AnimationEvent animationEvent)
    {
        CameraManager cameraManager = GameManager.instance.cameraManager;
        cameraManager.cameraTargets.ClearOverrideTarget();
        // The animation event's int parameter picks the person to follow and its float parameter
        // becomes a sideways offset, so a float of 2.5 gives an offset of (2.5, 0, 0).
        cameraManager.followWhenIdle = (Folk)animationEvent.intParameter;
        cameraManager.offset = new Vector3(animationEvent.floatParameter, 0, 0);
        cameraManager.cameraTargets.ignoreSecondaryTargets = true;

        // The golden bell is reset on every cut.
        SwitchEventManager.TriggerEvent(resetBellEventName);

        foreach (var g in GameManager.instance.allGeese)
        {
            // Each active goose drops whatever it holds and is disabled while the finale camera
            // shows other people.
            if (g.isActiveAndEnabled)
            {
                g.Drop();
                g.enabled = false;
            }
        }
    }

    public void ResetCameraDampening()
    {
        GameManager.instance.cameraManager.dampTime = defaultCameraDampTime;
    }
}
