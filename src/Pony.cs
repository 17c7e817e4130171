/*
 * Moves a brain's navmesh agent toward its target and turns agent motion into animator parameters.
 * Update, run each frame, ticks the timed movement and rotation locks, sends the agent to its own
 * position when movement is locked or the target is on itself and otherwise to the target, then
 * writes speed, local velocity, remaining distance and turn-speed parameters. It also turns the
 * body to face the target when nearly stopped close by, or to face its velocity when that points
 * more than 90° away. The pause methods set 0.5 s locks; other methods adjust avoidance priority,
 * area costs and the area mask.
 */
using UnityEngine;
using UnityEngine.AI;

public class Pony
{
    private Brain brain;
    private const string paramCurrentSpeed = "CurrentSpeed";
    private static string paramLocalVelocityX = "LocalVelocityX";
    private static string paramLocalVelocityZ = "LocalVelocityZ";
    private static string paramRemainingDistance = "RemainingDistance";
    private static string paramTurnSpeed = "TurnSpeed";
    private static string paramDampedTurnSpeed = "DampedTurnSpeed";
    private static string paramVeryDampedTurnSpeed = "VeryDampedTurnSpeed";

    public enum AreaRules {
        Polite,
        Ignore
    }

    private Quaternion prevRotation;
    private Vector3 prevForward;
    public float turnSpeed;
    public float dampedTurnSpeed;
    public float veryDampedTurnSpeed;
    public float remainingDistance;
    private float dampedLocalVelocityX;
    private float dampedLocalVelocityZ;

    public Vector3 lateralVelocity;
    public bool targetOnSelf;

    /// <summary>
    /// Set to true for 0.5 s by the pause methods and ticked at the top of Update;
    /// autoRotationLockedTimedValue works the same way.
    /// </summary>
    private Helpers.TimedValue<bool> movementLockedTimedValue;
    public bool movementLocked {
        get {
            return movementLockedTimedValue.value;
        }
    }
    
    private Helpers.TimedValue<bool> autoRotationLockedTimedValue;
    public bool autoRotationLocked {
        get {
            return autoRotationLockedTimedValue.value  || blockAutoRotationFromState;
        }
    }

    public bool pausingAfterPickUp {
        get {
            return movementLocked && autoRotationLocked && brain.holder.holding;
        }
    }

    public bool wasLocked;

    public bool blockAutoRotationFromState;

    public SingleFrameValue<bool> targetIsOnSelfThisFrame;

    private int standardAvoidancePriority;
    private int stationaryAvoidancePriority;

    private AreaRules localAreaRules;

    //Relating to prop trigger bits
    private void SetCostsPolite() {
        // Gives this agent back the global navmesh cost for area 5; SetCostsIgnore sets it to 2
        // for this agent only.
        brain.agent.SetAreaCost(5, NavMesh.GetAreaCost(5)); 
    }

    private void SetCostsIgnore() {
        brain.agent.SetAreaCost(5, 2); 
    }

    public void SetAgentLayer(int layer, bool allowed) {
        if (allowed) {
            // Area masks are bit fields: layer 3 adds or removes bit value 8, leaving other areas
            // untouched.
            brain.agent.areaMask |= (1 << layer); //add layer
        } else {
            brain.agent.areaMask &= ~(1 << layer); //remove layer
        }
    }

    public void PauseToPickUp() {
        if (brain.logVerbose) {
            Debug.Log(brain.folk+" pausing to pickup");
        }
        movementLockedTimedValue.value = true;
        movementLockedTimedValue.timeLeft = 0.5f;
    }
    public void CancelPickUpPause() {
        movementLockedTimedValue.Clear();
    }

    public void PausePostPickUp() {
        if (brain.logVerbose) {
            Debug.Log(brain.folk+" I'm picking something up, and this time my movement lock was: "+movementLocked);
        }
        movementLockedTimedValue.value = true;
        movementLockedTimedValue.timeLeft = 0.5f;
        autoRotationLockedTimedValue.value = true;
        autoRotationLockedTimedValue.timeLeft = 0.5f;
    }

    public Pony(Brain useThisBrain) {
        brain = useThisBrain;
        movementLockedTimedValue = new Helpers.TimedValue<bool>();
        autoRotationLockedTimedValue = new Helpers.TimedValue<bool>();
        targetIsOnSelfThisFrame = new SingleFrameValue<bool>();
        // Lower avoidancePriority values take precedence in Unity, so a stationary agent (30 +
        // who) outranks a walking one (50 + who); with who 3 the values are 33 and 53.
        standardAvoidancePriority = 50 + (int)brain.specificPerson.who;
        stationaryAvoidancePriority = (30 + (int)brain.specificPerson.who);
        //allow hatch or merch layers if personality says so
        foreach (int i in brain.specificPerson.personalityDifferences.specialNavmeshAllows) {
            SetAgentLayer(i, true);
        }
        brain.agent.enabled = true;
    }

    public AreaRules areaRules {
        get {
            return localAreaRules;
        }
        // Setting the value it already has does nothing; while the agent is not active and enabled
        // the change is dropped without storing it, so a later set of the same value still applies
        // the costs.
        set {
            if (localAreaRules == value)
                return;
            if (brain.agent.isActiveAndEnabled == false) {
                    return;     
            }
            if (value == AreaRules.Polite) {
                SetCostsPolite();
            }
            if (value == AreaRules.Ignore) {
                SetCostsIgnore();
            }
            localAreaRules = value;
        }
    }

    public void Update() {
        movementLockedTimedValue.Update();
        autoRotationLockedTimedValue.Update();
        targetIsOnSelfThisFrame.Update();
        // The target counts as on self if flagged this frame or if it sits under this brain's
        // transform.
        if ((targetIsOnSelfThisFrame.hasValue && targetIsOnSelfThisFrame.value) || (brain.target && brain.target.transform.IsChildOf(brain.transform))) {
            targetOnSelf = true;
        } else {
            targetOnSelf = false;
        }
        if (brain.agent.enabled) {
            if (movementLocked || targetOnSelf) {
                if (brain.gameObject.activeInHierarchy) {
                    // Pointing the destination at its own position holds the agent in place
                    // without disabling it.
                    brain.agent.SetDestination(brain.cachedPosition);
                }
            } else {
                if (brain.target && brain.gameObject.activeInHierarchy) {
                    brain.agent.SetDestination(brain.target.transform.position);
                }
            }
        }
        UpdateParameters();
        SetParamTurnSpeed();
        lateralVelocity = new Vector3(brain.agent.velocity.x, 0f, brain.agent.velocity.z);

        if (brain.target && !targetOnSelf && !autoRotationLocked && brain.gameObject.activeInHierarchy) {
            // 0.09 is squared, so below 0.3 units per second horizontally and within 0.9 units of
            // the destination the brain turns to face the target itself.
            if (lateralVelocity.sqrMagnitude < 0.09f && brain.agent.enabled && brain.agent.remainingDistance < 0.9f) {
                brain.does.RotateTowards(brain.target);
            } else {
                // While moving it only turns once its forward is more than 90° off the travel
                // direction.
                if (Vector3.Angle(brain.transform.forward, lateralVelocity) > 90f) {
                    brain.does.RotateTowardsDirection(lateralVelocity);
                }
            }
        }
        wasLocked = brain.body.pony.movementLocked;
    }

    private void UpdateParameters () {
        Vector3 velocity = new Vector3(brain.agent.velocity.x, 0f, brain.agent.velocity.z);
        float fullSpeed = 1.8f;
        // Normalized against 1.8 units per second: 0.9 gives 0.5 and anything from 1.8 up gives 1.
        float currentSpeed = Mathf.Clamp(velocity.magnitude, 0f, fullSpeed) / fullSpeed;
        brain.myAnimator.SetFloat(paramCurrentSpeed, currentSpeed);
        Vector3 localVelocity = (brain.transform.InverseTransformDirection(velocity));
        float maxVelocityChangePerSecond = 4;
        // Each local velocity component may move at most 4 units per second each second; at 60
        // frames per second that is about 0.067 per frame.
        float maxVelocityChange = maxVelocityChangePerSecond * Time.deltaTime;
        dampedLocalVelocityX = Mathf.Clamp(localVelocity.x, dampedLocalVelocityX - maxVelocityChange, dampedLocalVelocityX + maxVelocityChange);
        dampedLocalVelocityZ = Mathf.Clamp(localVelocity.z, dampedLocalVelocityZ - maxVelocityChange, dampedLocalVelocityZ + maxVelocityChange);
        brain.myAnimator.SetFloat(paramLocalVelocityX, dampedLocalVelocityX * brain.specificPerson.strideAnimationScalar);
        brain.myAnimator.SetFloat(paramLocalVelocityZ, dampedLocalVelocityZ * brain.specificPerson.strideAnimationScalar);
        if (brain.agent.enabled) {
            if (brain.gameObject.activeInHierarchy) {
                // When the agent is enabled but the object is inactive, the previous remaining
                // distance is kept.
                remainingDistance = brain.agent.remainingDistance;
            }
        } else {
            remainingDistance = 0f;
        }
        brain.myAnimator.SetFloat(paramRemainingDistance, remainingDistance);
    }

    private void SetParamTurnSpeed () {
        // With timeScale 0 Time.deltaTime is 0, so the division below is skipped, parameters are
        // zeroed and prevForward stays at the last running frame.
        if (Time.timeScale == 0f) {
            brain.myAnimator.SetFloat(paramTurnSpeed, 0f);
            brain.myAnimator.SetFloat(paramDampedTurnSpeed, 0f);
            brain.myAnimator.SetFloat(paramVeryDampedTurnSpeed, 0f);
            return;
        }
        Vector3 currentForward = brain.transform.forward;
        float prevAngle = Mathf.Atan2(prevForward.x, prevForward.z) * Mathf.Rad2Deg;
        float currentAngle = Mathf.Atan2(currentForward.x, currentForward.z) * Mathf.Rad2Deg;
        // Yaw angles come from the forward's x and z, and DeltaAngle wraps the difference into
        // -180..180: from 350° to 10° gives 20°, which over 0.02 s is a turn speed of 1000°/s.
        float angle = Mathf.DeltaAngle(prevAngle, currentAngle);
        float prevDampedTurnSpeed = dampedTurnSpeed;
        float newTurnSpeed = angle / Time.deltaTime;
        float changeRateSpeedPerSecond = 500;
        float changeRateSpeedPerSecondVeryDamped = 125;
        float veryDampedTopSpeed = 100f;
        float maxSpeedChange = changeRateSpeedPerSecond * Time.deltaTime;
        float maxSpeedChangeVeryDamped = changeRateSpeedPerSecondVeryDamped * Time.deltaTime;
        // The damped value may change by 500°/s each second, and the very damped one by 125°/s
        // each second before being capped at ±100°/s; at 0.02 s per frame that is 10 and 2.5 per
        // frame.
        dampedTurnSpeed = Mathf.Clamp(newTurnSpeed, prevDampedTurnSpeed - maxSpeedChange, prevDampedTurnSpeed + maxSpeedChange);
        veryDampedTurnSpeed = Mathf.Clamp(newTurnSpeed, veryDampedTurnSpeed - maxSpeedChangeVeryDamped, veryDampedTurnSpeed + maxSpeedChangeVeryDamped); 
        veryDampedTurnSpeed = Mathf.Clamp(veryDampedTurnSpeed, -veryDampedTopSpeed, veryDampedTopSpeed);

        brain.myAnimator.SetFloat(paramTurnSpeed, newTurnSpeed);
        brain.myAnimator.SetFloat(paramDampedTurnSpeed, dampedTurnSpeed);
        brain.myAnimator.SetFloat(paramVeryDampedTurnSpeed, veryDampedTurnSpeed);
        turnSpeed = newTurnSpeed;
        prevRotation = brain.transform.rotation;
        prevForward = currentForward;
    }

    public void SetStationary(bool state) {
        if (state) {
            brain.agent.avoidancePriority = stationaryAvoidancePriority;
        } else {
            brain.agent.avoidancePriority = standardAvoidancePriority;
        }
    }

    private void LogAllAgentInfo() {
    }
}
