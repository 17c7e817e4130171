/*
 * Sends an idle brain to a random navigable point near one of its destinations, waits there for a
 * random time, then clears isDesired. UpdateDestination picks the point and the wait, and Update
 * steers toward it. destination stays at its default of zero until UpdateDestination has run.
 * isDesired is the trigger that CheckIfDesired reads. It is also the flag this state clears when
 * it is done, has no destination or gets stuck.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class VisitState : IHumanState {
    // CONSTRUCTOR
    public VisitState(Brain useThisBrain) {
        brain = useThisBrain;
        isDesired = false;
        
        startPos = brain.transform.position;

        // politeMask starts with every area bit set (-1) and clears bits 1, 3 and 4, so
        // SamplePosition may only snap onto the remaining navmesh areas.
        politeMask = -1;
        politeMask &= ~(1 << 1);
        politeMask &= ~(1 << 3);
        politeMask &= ~(1 << 4);

    }

    public Brain brain;
    public bool isDesired { get; set; }
    private float timeToWait;
    private float minTimeToWait = 7;
    private float maxTimeToWait = 3;
    private Vector3 destination;
    private int politeMask;
    private Vector3 startPos;

    public void UpdateDestination() {
        Vector3 newDestination;
        if (brain.myDestinations.Count > 0) {
            // The int form of Random.Range excludes its upper bound, so any index from 0 to Count
            // - 1 can come out.
            Destination useDestination = brain.myDestinations[UnityEngine.Random.Range(0, brain.myDestinations.Count)];
            newDestination = SomeWhereNear(useDestination.transform.position);

            //Set a reasonable time to wait
            timeToWait = UnityEngine.Random.Range(minTimeToWait, maxTimeToWait);
        } else {
            Debug.LogWarning(brain +" is trying to do a visit job, but has no destinations");
            isDesired = false;
            return;
        }
        
        //Ensure that it's a valid place to go
        NavMeshHit navmeshHit;
        NavMesh.SamplePosition(newDestination, out navmeshHit, 1.8f, politeMask);
        
        // SamplePosition leaves an infinite position when nothing lies within 1.8 units, so
        // the state gives itself up rather than walking nowhere.
        if (navmeshHit.position.x == Mathf.Infinity) {
            isDesired = false;
            return;            
        }

        destination = navmeshHit.position;
    }
    
    Vector3 SomeWhereNear(Vector3 here) {
        // Scatters the point inside a sphere of Destination.randomDistance around the destination.
        // SamplePosition then pulls it back onto the navmesh within 1.8 units.
        return here + UnityEngine.Random.insideUnitSphere * Destination.randomDistance;
    }
    
    /// <summary>
    /// Entering drops whatever is held, and isIdle stays true until Exit.
    /// </summary>
    public void Enter() {
        brain.does.SetUrgent(false);
        brain.isIdle = true;
        if (brain.holder.holding) {
            brain.holder.Drop();
        }
    }

    public void Exit() {
        brain.isIdle = false;
    }
    
    public bool CheckIfDesired() {
        return isDesired;
    }

    public bool IsStillDesired() {
        return true;
    }

    public void Update() {
        brain.SetTarget(destination);

        // The wait counts down only once the brain is within 0.5 of the target or the path is
        // partial. A destination that cannot be fully reached still ends after the wait rather
        // than holding the state forever.
        if (Vector3.Distance(brain.target.transform.position, brain.transform.position) < 0.5f || brain.agent.pathStatus == NavMeshPathStatus.PathPartial) {
            timeToWait -= Time.deltaTime;
            if (timeToWait < 0) {
                isDesired = false;
            }
        }

        // grease.stuck ends the visit at once, whatever wait is left.
        if (brain.body.grease.stuck) {
            isDesired = false;
        }
    }
}
