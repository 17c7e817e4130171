/*
 * Detects when a brain's navmesh agent is stalled and works to free it; Initialize must run before
 * Update because it creates the unobstacle list and records the agent's radius. Each frame, two
 * timers grow while the agent barely moves horizontally and its target stays put. Past set
 * thresholds, the nearest enabled prop obstacle within 8 units is switched off for this brain, the
 * pursued KnowsProp is declared unreachable and stuck is raised. Obstacles come back on once the
 * path is complete and the target is close, and while stuck, nearby brains and this one shrink
 * their agent radius through each other's SetSkinnyMode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Profiling;

/** Deals with getting unstuck when pathfinder is stuck. */
[System.Serializable]
public class Grease {
    private Brain brain;
    [HideInInspector]
    public bool stuck = false;
    /// <summary>
    /// Seconds for which SeemsStuckTypeA has held on consecutive frames; any frame where it fails,
    /// the target is missing or the pursued KnowsProp changes sets it back to 0.
    /// </summary>
    public float timeStuck = 0f;
    public float timeStuckPathComplete = 0f;
    /// <summary>
    /// Target position recorded on each frame that is not type-B stuck; both stuck tests compare
    /// the current target position to it, so a target that has moved more than
    /// targetIsSameMaxDistance since then does not count as stuck.
    /// </summary>
    private Vector3 previousTargetLocation;
    private List<Prop> unObstacles;
    private bool skinnyModeActive = false;
    private float defaultAgentRadius;
    private float minSpeed = 0.05f;
    public static float targetIsSameMaxDistance = 0.02f;

    /// <summary>
    /// Written from outside; Update moves it into currentKnowsProp and nulls it, so it has to be
    /// set again before every Update or the current target is dropped and the timers reset.
    /// </summary>
    public KnowsProp newKnowsProp;
    public KnowsProp currentKnowsProp;

    [Header("debug")]
    public bool logVerbose = false;

    public void Initialize(Brain useThisBrain) {
        brain = useThisBrain;
        unObstacles = new List<Prop>();
        defaultAgentRadius = brain.agent.radius;
    }

    /// <summary>
    /// Ignores a prop already in the list; otherwise registers this brain with the prop's
    /// controller and flags the matching KnowsProp as in use, except when it is the KnowsProp
    /// currently being pursued.
    /// </summary>
    private void AddUnObstacle(Prop prop) {
        if (brain.logVerbose) {
            Debug.Log(brain.folk+" attempting to turn obstacle off: "+prop, brain);
        }
        if (unObstacles.Contains(prop)) {
            if (brain.logVerbose) {
                Debug.Log(brain.folk+" i'm being told to turn off obstacle: "+prop+" but it's already off for me");
            }
            return;
        }
        foreach (Prop p in unObstacles) {
            if (p == prop) {
                return;
            }
        }
        unObstacles.Add(prop);
        prop.propNMOController.AddUnobstacler(brain);
        KnowsProp kp = brain.knows.GetKnowsProp(prop);
        if (kp != null) {
            if (kp != currentKnowsProp) {
                kp.isInUse = true;
            }
        }
        if (brain.logVerbose) {
            Debug.Log(brain.folk+" turned off obstacle off: "+prop);
        }

    }

    private void TurnOffNearestObstacle() {
        // Squared distances are compared, so 64 limits the search to props within 8 units; strict
        // less-than keeps the first prop found on a tie, and with none in range nothing changes.
        float closestDist = 8 * 8;
        Prop nearest = null;
        Vector3 position = brain.cachedPosition;
        foreach (Prop p in GameCollections.Instance.allProps) {
            if (p.propNMOController.NMOenabled) {
                float distSqrd = (p.transform.position - position).sqrMagnitude;
                if (distSqrd < closestDist) {
                    closestDist = distSqrd;
                    nearest = p;
                }
            }
        }
        if (nearest == null) {
            if (brain.logVerbose) {
                Debug.Log(brain.folk+" nothing to unostacle", brain);
            }
            return;
        }
        AddUnObstacle(nearest);
    }

    private void SetInUse(Prop prop, bool value) {
        KnowsProp knowsProp = brain.knows.GetKnowsProp(prop);
        if (knowsProp != null) {
            knowsProp.isInUse = value;
        }
    }

    private void TurnObstaclesBackOn() {
        if (unObstacles.Count == 0) {
            return;
        }
        if (brain.logVerbose) {
            Debug.Log(brain+" would like to return all "+unObstacles.Count+" unobstacles");
        }
        for (int i = 0; i < unObstacles.Count; i++) {
            unObstacles[i].propNMOController.RemoveUnobstacler(brain);
            SetInUse(unObstacles[i], false);
        }
        unObstacles.Clear();
    }

    /// <summary>
    /// Type A: the agent has only a partial path and is not moving while no movement lock holds, or
    /// it is walking to a prop job this frame, not moving, and its target has not shifted; a locked
    /// pause therefore does not count.
    /// </summary>
    private bool SeemsStuckTypeA() {
        Vector3 vel = new Vector3(brain.agent.velocity.x, 0, brain.agent.velocity.z);
        if (brain.agent.pathStatus == NavMeshPathStatus.PathPartial && vel.sqrMagnitude < minSpeed*minSpeed && !brain.body.pony.movementLocked) {
            return true;
        }
        if (brain.body.jobDoer.walkingToPropJob.value && vel.sqrMagnitude < minSpeed*minSpeed && brain.target) {
            if ((brain.target.transform.position - previousTargetLocation).sqrMagnitude < targetIsSameMaxDistance*targetIsSameMaxDistance) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Type B applies only while reaching or in the five listed states, regardless of path status,
    /// and needs a stopped agent and a target that has stayed within targetIsSameMaxDistance.
    /// </summary>
    private bool SeemsStuckTypeB() {
        Vector3 vel = new Vector3(brain.agent.velocity.x, 0, brain.agent.velocity.z);
        if (brain.reaching || brain.currentState==brain.brainStates.herdState || brain.currentState==brain.brainStates.searchState || brain.currentState==brain.brainStates.chaseState || brain.currentState==brain.brainStates.itemSearchState || brain.currentState==brain.brainStates.itemSearchImportantState) {
            if (vel.sqrMagnitude < minSpeed*minSpeed && brain.target) {
                if ((brain.target.transform.position - previousTargetLocation).sqrMagnitude < targetIsSameMaxDistance*targetIsSameMaxDistance) {
                    if (logVerbose) {
                        Debug.Log(brain+" seems stuck type b");
                    }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Order matters: the KnowsProp handoff resets timers before they are read, type A reads
    /// previousTargetLocation before the type-B branch can refresh it, and stuck is computed before
    /// skinny mode reads it.
    /// </summary>
    public void Update() {
        if (newKnowsProp != null) {
            if (newKnowsProp != currentKnowsProp) {
                if (logVerbose) {
                    Debug.Log(brain+" clearing grease timers due to new knows prop target."+newKnowsProp.prop);
                }
                timeStuck = 0;
                timeStuckPathComplete = 0;
            }
            currentKnowsProp = newKnowsProp;
            newKnowsProp = null;
        } else {
            if (currentKnowsProp != null) {
                if (logVerbose) {
                    Debug.Log(brain+" clearing grease timers due to no longer having knows prop target.");
                }
                timeStuck = 0;
                timeStuckPathComplete = 0;
                currentKnowsProp = null;
            }
        }

        if (brain.target == null) {
            timeStuck = 0;
            timeStuckPathComplete = 0;
            return;
        }

        if (SeemsStuckTypeA()) {
            timeStuck += Time.deltaTime;
        } else {
            timeStuck = 0;
        }

        if (timeStuck > 1f) {
            TurnOffNearestObstacle();
        }
        Vector3 brainTargetDiff = brain.cachedPosition - brain.target.transform.position;
        Vector3 vert0Brain = new Vector3(brainTargetDiff.x, 0, brainTargetDiff.z);
        // Squared horizontal distance; 0.5 means about 0.71 units from the target, so obstacles
        // return only once the agent is this close with a complete path.
        float distance = vert0Brain.sqrMagnitude;
        if (brain.agent.pathStatus == NavMeshPathStatus.PathComplete && distance < 0.5f) {
            TurnObstaclesBackOn();
        }

        if (SeemsStuckTypeB()) {
            timeStuckPathComplete += Time.deltaTime;
        } else {
            // previousTargetLocation is refreshed only in this branch, so while type-B stuck it
            // keeps the position from the last unstuck frame.
            timeStuckPathComplete = 0;
            if (brain.target) {
                previousTargetLocation = brain.target.transform.position;
            }
        }

        float maxStuckTime = 3f;
        if (timeStuck > maxStuckTime || timeStuckPathComplete > maxStuckTime) {
            stuck = true;
        } else {
            stuck = false;
        }
        if (timeStuckPathComplete > 5) {
            TurnOffNearestObstacle();
        }

        if (currentKnowsProp != null) {
            // Checked every frame, so once timeStuck passes 1.5 s (or the type-B timer 5.5 s)
            // DeclareUnreachable repeats each frame until the timers reset.
            if (timeStuck > 1.5f || timeStuckPathComplete > 5.5f) {
                if (brain.logVerbose) {
                    Debug.Log(brain.folk+" I'm trying to reach "+currentKnowsProp.prop+" but i'm stuck");
                }
                currentKnowsProp.DeclareUnreachable();
            }
        }

        // Each other brain closer than three default radii (0.9 units if the radius is 0.3) that
        // is not already skinny is shrunk, and this brain shrinks only if at least one was.
        if (stuck) {
            bool setSkinnyForOthers = false;
            foreach (Brain b in GameCollections.Instance.allBrains) {
                if (b == brain) {
                    continue;
                }
                if (b.body.grease.skinnyModeActive) {
                    continue;
                }
                if ((b.cachedPosition - brain.senses.cachedBrainTransformPosition).magnitude < defaultAgentRadius*3) {
                    b.body.grease.SetSkinnyMode(true);
                    setSkinnyForOthers = true;
                }
            }
            if (setSkinnyForOthers) {
                SetSkinnyMode(true);
            }
        } else {
            if (skinnyModeActive) {          
                if (IsSafeToReturnFromSkinnyMode()) { 
                        SetSkinnyMode(false);
                }   
            }
        }

    }

    /// <summary>
    /// Only a change of state touches the agent: radius 0.1 when active, otherwise the radius
    /// captured in Initialize.
    /// </summary>
    public void SetSkinnyMode(bool active) {
        if (skinnyModeActive != active) {
            if (brain.logVerbose) {
                Debug.Log(brain.folk+" setting skinny radius mode: "+active.ToString());
            }
            if (active) {
                brain.agent.radius = 0.1f;
            } else {
                brain.agent.radius = defaultAgentRadius;
            }
            skinnyModeActive = active;
        }
    }

    /// <summary>
    /// Returns false on the first other brain, skinny or not, within three default radii of this
    /// brain's cached sense position, and true otherwise, including when no other brains exist.
    /// </summary>
    private bool IsSafeToReturnFromSkinnyMode() {
        foreach (Brain b in GameCollections.Instance.allBrains) {
            if (b == brain) {
                continue;
            }
            if ((b.cachedPosition - brain.senses.cachedBrainTransformPosition).magnitude < defaultAgentRadius*3) {
                return false;
            }
        }
        return true;
    }
}
