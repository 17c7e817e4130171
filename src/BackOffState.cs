/*
 * Makes a human back away from a goose while herding or defending. The state only becomes desired
 * when the goose's shoo is stuck close by. Update then keeps the human facing the goose with the
 * strafe animation on, while walking to a point one unit from the goose toward the human.
 */
using UnityEngine;

    public class BackOffState : IHumanState
    {
        public Brain brain;
        public bool isDesired { get; set; }
        public BackOffState(Brain useThisBrain)
        {
            brain = useThisBrain;
        }


        public void Enter()
        {
            brain.does.SetUrgent(true);
        }
        public void Exit()
        {
            // Clears the flag that Update sets every frame, so the strafe animation stops.
            brain.myAnimator.SetBool("HerdStrafing", false);
        }

        public bool CheckIfDesired()
        {
            // Entry is only considered from the defend or herd states. It needs a stuck shoo, a
            // human not completely seated, a lateral distance under 1.5, and the goose seen or
            // sensed.
            if (brain.currentState == brain.brainStates.defendState || brain.currentState == brain.brainStates.herdState)
            {
                return brain.knows.closestKnowsGoose.goose.gooseShooer.isShooStuck 
                    && !brain.body.sitter.isCompletelySeated
                    && brain.knows.closestKnowsGoose.lateralAssumedDistance < 1.5f
                    && (brain.knows.closestKnowsGoose.isSeen || brain.knows.closestKnowsGoose.isSensed);
            }
            return false;
        }
        public bool IsStillDesired()
        {
            if(brain.knows.closestKnowsGoose.locationUnknown)
            {
                return false;
            }
            // Staying needs the tighter bound of 0.8, so a goose at lateral distance 1.2 when the
            // state began ends it on the next check.
            if (brain.knows.closestKnowsGoose.lateralAssumedDistance > 0.8f)
            {
                return false;
            }
            if(!brain.knows.closestKnowsGoose.goose.gooseShooer.isShooStuck)
            {
                return false;
            }
            return true;
        }

        public void Update()
        {
            brain.does.RotateTowards(brain.knows.closestKnowsGoose.assumedPosition);
            brain.myAnimator.SetBool("HerdStrafing", true);
            Vector3 strafeVector = brain.knows.closestKnowsGoose.assumedPosition - brain.transform.position;
            strafeVector = Lateral.LateralVector(strafeVector).normalized;
            brain.SetTarget(brain.knows.closestKnowsGoose.assumedPosition + (strafeVector * -1f));
        }

    }
