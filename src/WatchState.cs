/*
 * Makes the brain stop, turn and look at the nearest seen goose when it comes within 2.7 units.
 * Entry is gated by a CoolDown and by a 0.5 second gap since the last Exit. Watching continues out
 * to 3.2 units while the goose stays seen and the cooldown is not cooling down. Update gives up
 * once the goose has faced away for longer than 0.5 seconds, and requests a taken-aback reaction
 * when the goose honks.
 */
using UnityEngine;

public class WatchState : IHumanState {
    // CONSTRUCTOR
    public WatchState(Brain useThisBrain) {
        brain = useThisBrain;
        coolDown = new CoolDown(4, 10);
    }

    /// <summary>
    /// The goose counts as facing away when its forward is within 30 degrees of the flat line from
    /// the brain to the goose, meaning it points away from the brain.
    /// </summary>
    bool GooseIsFacingAway() {
        Goose goose = brain.knows.closestKnowsGoose.goose;
        Vector3 visualTowardsDirection = Lateral.LateralVector(goose.transform.position - brain.transform.position);
        Vector3 direction = goose.transform.forward;

        return (Vector3.Angle(visualTowardsDirection, direction) < 30);
    }


    public Brain brain;
    public bool isDesired { get; set; }
    float curiousWatchDistance = 2.7f;
    CoolDown coolDown;  //a delay before you're able to watch again
    public bool hasHonked = false;
    public float timeGooseIsLookingAway = 0f;
    float timeAtLastExit;
    const float minTimeBeforeRewatch = 0.5f;

    public void Enter() {
        brain.does.SetUrgent(false);
        Vector3 towards = (brain.knows.closestKnowsGoose.assumedPosition - brain.transform.position).normalized;
        brain.SetTarget(brain.transform.position);
        hasHonked = false;
        coolDown.Reset();
        timeGooseIsLookingAway = 0f;
    }

    public void Exit() {
        timeAtLastExit = Time.time;
    }
    
    /// <summary>
    /// coolingDown is read before coolDown.Update runs, so the decision uses the status from the
    /// previous check. Example: with the last Exit at 10, a check at 10.3 is too soon because 10.5
    /// &gt; 10.3.
    /// </summary>
    public bool CheckIfDesired () {
        KnowsGoose knowsGoose = brain.knows.closestKnowsGoose;
        bool coolingDown = (coolDown.status == CoolDown.CoolDownStatus.coolingDown);
        bool tooSoonAfterTheLastTime = (timeAtLastExit + minTimeBeforeRewatch > Time.time);
        
        coolDown.Update();
        
        return
            !tooSoonAfterTheLastTime &&
            !coolingDown &&
            knowsGoose.isSeen &&
            knowsGoose.assumedDistance < curiousWatchDistance; //curious but not enough to go out of my way
    }

    /// <summary>
    /// The extra 0.5 means a goose picked up under 2.7 is followed until it passes 3.2, so watching
    /// does not flicker at the edge.
    /// </summary>
    public bool IsStillDesired() {
        KnowsGoose knowsGoose = brain.knows.closestKnowsGoose;
        return
            (brain.knows.closestKnowsGoose.assumedDistance < curiousWatchDistance + 0.5f) && //keep watching until they are way too far 
            (coolDown.status != CoolDown.CoolDownStatus.coolingDown) && //true if this happens after the cooldown starts which is a few frames
            knowsGoose.isSeen;
    }
    
    public void Update() {
        // timeGooseIsLookingAway resets whenever the goose turns back, so only an unbroken 0.5
        // seconds facing away ends the watch. The same minTimeBeforeRewatch constant also spaces
        // out re-entry.
        if (GooseIsFacingAway()) {
            if (brain.logVerbose) {
                Debug.Log(brain.folk +" goose is facing away during watch state. Soon I will get bored ", brain);
            }
            timeGooseIsLookingAway += Time.deltaTime;
            if (timeGooseIsLookingAway > minTimeBeforeRewatch) {
                if (brain.logVerbose) {
                    Debug.Log(brain.folk +" i no longer need to watch the goose because they are facing away from me", brain);
                }
                coolDown.SetToEnd();
                isDesired = false;
                return;
            }
        } else {
            timeGooseIsLookingAway = 0f;
        }

        brain.body.looker.focusOnPosition.request(brain.knows.closestKnowsGoose.assumedPosition);

        // The reaction is requested on each frame the closest goose's justHonked is true, not only
        // once per watch.
        if (brain.knows.closestKnowsGoose.justHonked) {
            brain.brainStates.reactionTakenAback.isDesired = true;
        }

        if (brain.knows.closestKnowsGoose.goose.isHighlightingItem) {
            coolDown.PauseThisFramesWorth(0.1f);
        }

        brain.does.RotateTowards(brain.knows.closestKnowsGoose.assumedPosition);
    }
    
}
