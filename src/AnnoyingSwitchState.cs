/*
 * A human state for dealing with a switch on the held prop that is in a bad state. CheckIfDesired
 * finds such a switch and stores it, and Enter and Update rely on that stored switch. Update
 * drives the switch through Does.UseSwitch until the follow-through reports Finished, then clears
 * the switch and the current job.
 */
using UnityEngine;
using UnityEngine.AI;

    public class AnnoyingSwitchState : IHumanState
    {
        public Brain brain;
        PeckSwitch annoyingSwitch;
        FollowThroughState followThroughState;
        public bool isDesired { get; set; }

        public AnnoyingSwitchState(Brain useThisBrain)
        {
            brain = useThisBrain;
            isDesired = false;
        }

        
        /// <summary>
        /// Returns the first switch, in the prop's list order, whose IsInBadState is true; the out
        /// value is null when there is none.
        /// </summary>
        public bool HasAnnoyingSwitch(Prop prop, out PeckSwitch annoyingSwitch)
        {
            foreach(SwitchReference switchRef in prop.annoyingSwitches)
            {
                PeckSwitch maybeAnnoyingSwitch = switchRef.peckSwitch;
                if (maybeAnnoyingSwitch.IsInBadState())
                {
                    annoyingSwitch = maybeAnnoyingSwitch;
                    return true;
                }
            }
            annoyingSwitch = null;
            return false;

        }

        public void Enter()
        {
            brain.does.SetUrgent(annoyingSwitch.isUrgent());
            followThroughState = FollowThroughState.NotStarted;
        }
        public void Exit()
        {
            annoyingSwitch = null;
            followThroughState = FollowThroughState.NotStarted;

        }

        public bool CheckIfDesired()
        {
            // An in-progress follow-through keeps the state desired even if the switch no longer
            // looks bad.
            if(annoyingSwitch != null && followThroughState == FollowThroughState.InProgress)
            {
                return true;
            }
            // Besides answering, this stores the found switch in the field that Enter and Update
            // use, so it must run before them.
            return brain.holder.holding && HasAnnoyingSwitch(brain.holder.holding, out annoyingSwitch);
        }

        public bool IsStillDesired()
        {
            return CheckIfDesired();
        }

        public void Update()
        {
            if(annoyingSwitch != null && annoyingSwitch.ideal != null)
            {
                brain.imagines.SetIdeal(annoyingSwitch.ideal);
            }
            brain.does.SetUrgent(annoyingSwitch.isUrgent());
            brain.does.UseSwitch(annoyingSwitch, out followThroughState);
            // Finished clears the switch so the next CheckIfDesired looks for a new one, and ends
            // the job doer's current job.
            if (followThroughState == FollowThroughState.Finished)
            {
                annoyingSwitch = null;
                brain.body.jobDoer.ClearCurrentJob();
            }

        }

    }
