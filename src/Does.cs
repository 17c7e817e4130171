/*
 * Carries out a human's physical actions for the brain states: fetching props, putting them back
 * at their homes, running prop jobs and operating switches. Each call is one frame's step,
 * repeated by the caller every frame. A step sets the brain's walk target, acts once the target is
 * in reach, and reports progress through a FollowThroughState out value. The methods call one
 * another, so fetching a key, a job's prop or a prop to tidy all go through GoAndGet, PutAway and
 * DoPropJob. Switch use keeps its timer in the brain's FollowThrough.
 */
using UnityEngine;
using UnityEngine.AI;

    public class Does
    {
        Brain brain;
        /// <summary>
        /// Mirrors the last value applied by SetUrgent; it starts false, matching the casual speed
        /// set by the constructor.
        /// </summary>
        public bool isUrgent;

        public Does(Brain useThisBrain)
        {
            brain = useThisBrain;
            // The speed is divided by the person's stride scalar; for example, a casual speed of 2
            // with a scalar of 1.25 gives an agent speed of 1.6.
            brain.agent.speed = brain.casualSpeed / brain.specificPerson.strideAnimationScalar;
        }

        public void SetUrgent(bool u)
        {
            // Repeated calls with the current value return here, so the drop and area-rule changes
            // below happen only on a real change.
            if(u == isUrgent)
            {
                return;
            }
            if (u)
            {
                brain.agent.speed = brain.hurriedSpeed / brain.specificPerson.strideAnimationScalar;
                if(brain.holder.holding && brain.holder.holding.twoHandDistance > 0)
                {
                    brain.holder.Drop();
                    brain.body.sleeves.OnDropWithCoolDown();
                }
                brain.body.pony.areaRules = Pony.AreaRules.Ignore;
                
            }
            else
            {
                brain.body.pony.areaRules = Pony.AreaRules.Polite;
                brain.agent.speed = brain.casualSpeed / brain.specificPerson.strideAnimationScalar;
            }
            // Acceleration follows the chosen speed: a hurried speed of 6 over a scalar of 1.5
            // gives speed 4 and acceleration 4.8.
            brain.agent.acceleration = brain.agent.speed * 1.2f;
            isUrgent = u;
        }

        

        public void RotateTowards(GameObject target)
        {
            RotateTowards(target.transform.position);
        }

        public void RotateTowards(Vector3 position)
        {
            Vector3 delta = position - brain.cachedPosition;
            RotateTowardsDirection(delta);
        }

        public void RotateTowardsDirection(Vector3 direction)
        {
            // A sitting human does not turn at all, and its rotation direction is not updated.
            if(brain.body.sitter.isSitting)
            {
                return;
            }
            direction.y = 0;
            // Only the horizontal part counts. A length under 0.1 (squared under 0.01) is ignored,
            // which also keeps LookRotation from getting a zero vector.
            if((direction).sqrMagnitude < 0.01)
            {
                return;
            }
            Quaternion targetRotation = Quaternion.LookRotation(direction, Vector3.up);
            // Turns at most 180 degrees per second toward the heading, so a half turn takes at
            // least one second.
            brain.transform.rotation = Quaternion.RotateTowards(brain.transform.rotation, targetRotation, Time.deltaTime * 180);
            brain.body.rotationDirection.SetDirection(direction);
        }

        /// <summary>
        /// Moves every known prop that has an alternative home in the given group with the given
        /// state number to that home, returning true if at least one was found.
        /// </summary>
        public bool ChangeHomes(PropGroup group, int state)
        {
            bool isFound = false;
            foreach(KnowsProp k in brain.knows.knowsItems)
            {
                foreach(PropHome h in k.otherHomes)
                {
                    if(h.stateNumber == state && group == h.homeGroup)
                    {
                        k.ChangeHome(h);
                        isFound = true;
                    }
                }
            }
            return isFound;
        }

        public void CycleHomes(PropGroup group)
        {
            // The current state is read from the last known prop in the group; if no prop belongs
            // to the group, 0 is used.
            int currentState = 0;
            foreach (KnowsProp k in brain.knows.knowsItems)
            {
                if(group == k.prop.propGroup)
                {
                    currentState = k.currentHome.stateNumber;
                }
            }
            // Tries the next state number and wraps to 0 when no home has it; from state 2 with no
            // state-3 homes, the group goes to state 0.
            if(!ChangeHomes(group, ++currentState))
            {
                ChangeHomes(group, 0);
            }

        }


        public void DoPropJob(Job job)
        {
            FollowThroughState followThroughState;
            DoPropJob(job, out followThroughState);
        }

        public void GoAndSitDown(SitDownJobGroup sitDownJobGroup, out FollowThroughState followThroughState)
        {
            // Sitting down is itself a prop job; only when it reports Finished is the human marked
            // as seated in the group.
            brain.does.DoPropJob(sitDownJobGroup.sitDown, out followThroughState);
            if(followThroughState == FollowThroughState.Finished)
            {
                brain.body.sitter.SetToSitting(sitDownJobGroup);
            }
        }


        public void DoPropJob(Job job, out FollowThroughState followThroughState)
        {


            // A job inside a sit-down group, other than the group's entry job, needs the human
            // seated in that group first. So this frame only works toward sitting and reports
            // NotStarted.
            if(!job.jobIsEntryPointToSitDownGroup && job.sitDownJobGroup != null 
                && job.sitDownJobGroup != brain.body.sitter.sitDownJobGroup)
            {
                followThroughState = FollowThroughState.NotStarted;
                FollowThroughState sitDownFollowThrough; 
                GoAndSitDown(job.sitDownJobGroup, out sitDownFollowThrough);
                return;
            }
            else if(brain.body.sitter.sitDownJobGroup != null 
                && !brain.body.sitter.sitDownJobGroup.JobIsMine(job))
            {
                followThroughState = FollowThroughState.NotStarted;
                // Seated in a group that does not own this job, the human first asks to stand, and
                // the job waits.
                brain.body.sitter.RequestStand();
                return;
            }

            followThroughState = FollowThroughState.NotStarted;
            if(job.forceDropOtherProps && brain.holder.holding && brain.holder.holding != job.propReference.prop)
            {
                brain.holder.Drop();
            }
            // The job's prop is fetched first, unless animation events pick it up during the clip.
            if(job.propReference.prop != null && !job.handleItemWithAnimationEvents && brain.holder.holding != job.propReference.prop)
            {
                brain.does.GoAndGet(brain.knows.GetKnowsProp(job.propReference.prop));
                return;
            }

            if(brain.holder.heldHandle != null && brain.holder.heldHandle.dontUseInPropJobs)
            {
                //how am i holding something inappropriate?
                brain.does.PutAway(brain.knows.GetKnowsProp(brain.holder.holding));
                return;
            }



            // A fixed-position job walks to the job's transform. An any-position job targets the
            // current position, so the human stays put, and it always shows the job's ideal if
            // there is one.
            if (!job.canBeAnyPosition)
            {
                if (job.showIdealWhenWalkingToJob && job.ideal.ideal)
                {
                    brain.imagines.SetIdeal(job.ideal.ideal);
                }

                brain.SetTarget(job.transform.position);

            }
            else
            {
                if (job.ideal.ideal)
                {
                    brain.imagines.SetIdeal(job.ideal.ideal);
                }
                brain.SetTarget(brain.cachedPosition);
            }
            // Distances are compared squared, so the job can start within doesJobDistance of its
            // transform.
            float dist = (job.transform.position - brain.cachedPosition).sqrMagnitude;

            if (job.canBeAnyPosition ||
                dist < Job.doesJobDistance * Job.doesJobDistance)
            {
                if (!job.canBeAnyRotation)
                {
                    brain.does.RotateTowardsDirection(job.transform.forward);
                }
                // The job starts once the human faces within 20 degrees of the job's rotation; the
                // turn above runs every frame until then.
                if (job.canBeAnyRotation || Quaternion.Angle(brain.transform.rotation, job.transform.rotation) < 20)
                {
                    if (job.clip.isLooping)
                    {
                        followThroughState = FollowThroughState.InProgressLooping;
                    }
                    else
                    {
                        followThroughState = FollowThroughState.InProgress;
                    }
                    // The job is requested on every frame the human is in place, and
                    // JobJustFinished turns the result to Finished on the frame the job ends.
                    brain.body.jobDoer.Request(job);

                    if (brain.body.jobDoer.JobJustFinished(job))
                    {
                        followThroughState = FollowThroughState.Finished;
                        if (brain.logVerbose) Debug.Log(brain.folk + " the job " + job + " is finished, and shouldn't be requested again");
                        // Finishing a group's entry job seats the human in that group, so later
                        // jobs of the group pass the sit-down check at the top.
                        if (job.jobIsEntryPointToSitDownGroup && job.sitDownJobGroup != null 
                            && job.sitDownJobGroup != brain.body.sitter.sitDownJobGroup)
                        {
                            if(brain.logVerbose) Debug.Log(brain.folk + " job: " + job + " has made me enter the sitdown group: " + job.sitDownJobGroup);
                            brain.body.sitter.SetToSitting(job.sitDownJobGroup);
                        }
                    }



                }
            }
            else
            {
                // Still out of range, so the job doer is told the human is walking to a prop job.
                brain.body.jobDoer.walkingToPropJob.request(true);
            }
        }

        public void PutAway(KnowsProp knowsProp)
        {
            FollowThroughState followThroughState;
            PutAway(knowsProp, out followThroughState);
        }

        /// <summary>
        /// With currentlyInProgress set, the check that the prop is already in hand is skipped.
        /// </summary>
        public void PutAway(KnowsProp knowsProp, out FollowThroughState followThroughState, bool currentlyInProgress = false)
        {
            followThroughState = FollowThroughState.NotStarted;
            if (knowsProp == null)
            {
                Debug.LogWarning(brain.folk + "trying to put away a null knows item");
                return;
            }
            if(knowsProp.currentHome == null)
            {
                Debug.LogWarning(brain.folk + "knowsItem: " + knowsProp.prop.gameObject.name + " has no home");
                return;
            }
            if (!currentlyInProgress)
            {
                if (brain.holder.holding == null || knowsProp.prop != brain.holder.holding)
                {
                    brain.does.GoAndGet(knowsProp);
                    return;
                }
            }

            Job putAwayJob = null;
            // While seated, the group's special put-away job for the prop is a candidate, but a
            // home put-away job set below replaces it.
            if(brain.body.sitter.sitDownJobGroup != null)
            {
                SitDownSpecialProp specialProp = brain.body.sitter.sitDownJobGroup.GetSpecialProp(knowsProp.prop);
                if (specialProp.putAwayJob != null)
                {
                    putAwayJob = specialProp.putAwayJob;
                }
            }
            if (knowsProp.currentHome.putAwayWithJob.job)
            {
                putAwayJob = knowsProp.currentHome.putAwayWithJob.job;
                // The home's own job and its alternatives compete by squared distance from the
                // brain; a main job 3 away (9) loses to an alternative 2 away (4).
                float dist = (putAwayJob.transform.position - brain.senses.cachedBrainTransformPosition).sqrMagnitude;
                if(knowsProp.currentHome.alternativePutAwayJobs != null)
                {
                    foreach (JobReference j in knowsProp.currentHome.alternativePutAwayJobs)
                    {
                        float maybeDist = (j.job.transform.position - brain.senses.cachedBrainTransformPosition).sqrMagnitude;
                        if (maybeDist < dist)
                        {
                            putAwayJob = j.job;
                            dist = maybeDist;
                        }
                    }
                }

            }
            
            if(putAwayJob)
            {
                DoPropJob(putAwayJob, out followThroughState);

                if (brain.logVerbose) Debug.Log(brain.folk + " " + putAwayJob + " put away followthrough: " + followThroughState, brain);

            }
            else
            {
                // A home parented under the human's own transform means the target is on itself,
                // which is flagged to the pony for this frame.
                if (knowsProp.currentHome.transform.IsChildOf(brain.transform))
                {
                    brain.body.pony.targetIsOnSelfThisFrame.request(true);
                }

                Vector3 targetPos = knowsProp.currentHome.HomePosOfHandle(brain.holder.heldHandle);
                brain.SetTarget(targetPos, true);
                brain.body.sleeves.SetPutAwayRotation(knowsProp.currentHome.HomeRotationOfHandle(brain.holder.heldHandle));
                // Without a job, the prop is dropped and snapped to its home as soon as the home
                // position is reachable; this is the only way this branch reports Finished.
                if (brain.senses.CanReach(targetPos))
                {
                    if (brain.logVerbose) Debug.Log(brain.folk + " putting away : " + knowsProp.prop.gameObject, brain);

                    brain.holder.Drop();
                    knowsProp.SnapHome();
                    followThroughState = FollowThroughState.Finished;
                    brain.body.pony.CancelPickUpPause();
                }
            }


        }
        public void GoAndGet(KnowsProp knowsItem, bool showIdeal = true)
        {
            brain.body.grease.newKnowsProp = knowsItem;
            
            // A Lost prop is only logged; the fetch below is still attempted.
            if(knowsItem.positionState == KnowsProp.PositionState.Lost)
            {
                Debug.Log(brain.folk + "can't goAndGet lost item: " + knowsItem.prop.gameObject);
            }
            
            if (knowsItem.prop.ideal)
            {
                // A pin with hideIdeal suppresses the prop's ideal; a prop that is not on a pin
                // always shows it.
                if(!knowsItem.assumedToBeOnPin || !knowsItem.assumedToBeOnPin.hideIdeal)
                {
                    brain.imagines.SetIdeal(knowsItem.prop.ideal);
                }
            }

            if (knowsItem.assumedToBeOnPin)
            {
                Job pickUpJob = null;
                // When seated, the group's special pick-up job for the prop is preferred over the
                // pin's own job.
                if(brain.body.sitter.sitDownJobGroup != null)
                {
                    pickUpJob = brain.body.sitter.sitDownJobGroup.GetSpecialProp(knowsItem.prop).pickUpJob;
                }
                if(pickUpJob == null)
                {
                    pickUpJob = knowsItem.assumedToBeOnPin.pickUpWithJob.job;
                }

                // A pick-up job takes over the whole fetch for this frame; otherwise the steps
                // below apply.
                if (pickUpJob != null)
                {
                    brain.does.DoPropJob(pickUpJob);
                    return;
                }
            }
            // A prop pinned in the human's pockets is walked to and taken off its pin when
            // reachable. The handle checks below still run in the same frame.
            PropHome pinnedHome = brain.pockets.hasItemOnPin(knowsItem.prop);
            if(pinnedHome)
            {
                brain.SetTarget(pinnedHome.gameObject);
                if (brain.senses.CanReach(pinnedHome))
                {
                    brain.pockets.PickUpPinned(pinnedHome);
                }
            }
            if (knowsItem.isSeen)
            {
                // A seen prop is tracked by its real closest handle, and the brain's walk-target
                // obstacle is turned off while doing so.
                BeakHandle handle = knowsItem.prop.GetClosestHandleHuman(brain.cachedPosition, false);
                if(brain.myWalkTargetObstacle.enabled)
                {
                    brain.myWalkTargetObstacle.enabled = false;
                }
                brain.SetTarget(handle.gameObject);
                PickUpIfInReach(handle);
            }
            else
            {
                BeakHandle handle;
                // An unseen prop still at its assumed position uses its real handle; otherwise the
                // walk goes to the assumed handle position.
                if(knowsItem.prop.transform.position == knowsItem.assumedPosition)
                {
                    handle = knowsItem.prop.GetClosestHandleHuman(brain.cachedPosition, false);
                    brain.SetTarget(handle.gameObject);
                }
                else
                {
                    Vector3 handlePos = knowsItem.AssumedClosestHandlePos(brain.cachedPosition, out handle, out float handleDist);
                    brain.SetTarget(handlePos, true);
                }
                
                PickUpIfInReach(handle);


            }
        }

        public void PickUpIfInReach(BeakHandle handle)
        {

            if (brain.senses.CanReach(handle.gameObject))
            {
                if(brain.holder.holding != handle.prop)
                {
                    brain.holder.Drop();
                }
                brain.body.sleeves.LastPickUpRotation = handle.transform.rotation;
                brain.holder.PickUp(handle);
                brain.body.pony.PausePostPickUp();
            }
        }


        public void GoAndGet(Prop holdable)
        {
            GoAndGet(brain.knows.GetKnowsProp(holdable));
        }

        public void BringItemTo(KnowsProp knowsItem, Vector3 position)
        {
            if (brain.holder.holding == knowsItem.prop)
            {
                brain.SetTarget(position, true);
                return;
            }
            GoAndGet(knowsItem);
        }

        public void UseSwitch(PeckSwitch peckSwitch)
        {
            FollowThroughState followThroughState;
            UseSwitch(peckSwitch, out followThroughState);
        }

        public void UseSwitch(PeckSwitch peckSwitch, out FollowThroughState followThroughState)
        {
            // A switch that needs a prop tidied first runs the put-away instead, and the reported
            // state is that put-away's, not the switch's.
            if (peckSwitch.tidyThisPropToDealWithSwitch != null)
            {
                KnowsProp knowsPropToTidy = brain.knows.GetKnowsProp(peckSwitch.tidyThisPropToDealWithSwitch);
                if(knowsPropToTidy != null && knowsPropToTidy.unavailable == false)
                {
                    PutAway(knowsPropToTidy, out followThroughState);
                    return;
                }
            }
            followThroughState = FollowThroughState.NotStarted;
            if (peckSwitch.GetJobForMe(brain) != null)
            {
                DoPropJob(peckSwitch.GetJobForMe(brain), out followThroughState);
                return;
            }
            // After a peck the brain waits humanUseTime seconds. These calls count down and report
            // NotStarted, and the call after the timer runs out reports Finished and clears the
            // follow-through.
            if (brain.followThrough.peckSwitch == peckSwitch)
            {
                if (brain.followThrough.timeLeft > 0)
                {
                    brain.followThrough.timeLeft -= Time.deltaTime;
                    return;
                }
                followThroughState = FollowThroughState.Finished;
                if (brain.logVerbose) Debug.Log(brain + " followThrough finished with switch: " + peckSwitch, brain);
                brain.followThrough.Clear();
                
            }
            else
            {
                KnowsProp knowsKeyProp = null;
                if (peckSwitch.key.prop)
                {
                    knowsKeyProp = brain.knows.GetKnowsProp(peckSwitch.key.prop);
                    // The key is marked in use while it is being brought; a Missing key stops the
                    // attempt for this frame with NotStarted.
                    knowsKeyProp.isInUse = true;
                    if (knowsKeyProp.positionState == KnowsProp.PositionState.Missing)
                    {
                        Debug.Log(brain.folk + " key is missing");
                        return;
                    }
                    if(knowsKeyProp.unavailable && brain.logVerbose)
                    {
                        Debug.Log("I've lost the key for switch: " + peckSwitch.gameObject.name);
                    }
                    brain.does.BringItemTo(knowsKeyProp, peckSwitch.transform.position);
                }
                else
                {
                    brain.SetTarget(peckSwitch.gameObject);
                }
                // The peck happens only when the switch is in reach and either the key is in hand
                // or no key is needed; this is the one call that reports InProgress. A
                // humanUseTime of 0.5, for example, then makes the next half second of calls wait.
                if((knowsKeyProp == null || brain.holder.holding == knowsKeyProp.prop) && brain.senses.CanReach(peckSwitch.gameObject))
                {
                    followThroughState = FollowThroughState.InProgress;
                    peckSwitch.Peck(brain.body.switchUser, -1);
                    brain.followThrough.peckSwitch = peckSwitch;
                    brain.followThrough.timeLeft = peckSwitch.humanUseTime;
                    if (knowsKeyProp != null)
                    {
                        knowsKeyProp.isInUse = false;
                    }

                }
            }
        }
    }
