/*
 * Drives a human to take possession of the prop its knowledge marks as closest to adopt. The state
 * stays desired while such a prop exists, and each Update fetches it through Does. Once the prop
 * is in hand, Update completes the adoption and queues the inspect-item reaction.
 */
using UnityEngine;
using UnityEngine.AI;

    public class AdoptPropState : IHumanState
    {
        public Brain brain;
        public bool isDesired { get; set; }

        public AdoptPropState(Brain useThisBrain)
        {
            brain = useThisBrain;
        }

        public void Enter()
        {
            brain.does.SetUrgent(false);

        }
        public void Exit()
        {

        }

        public bool CheckIfDesired()
        {
            return brain.knows.closestPropToAdopt != null;
        }

        public bool IsStillDesired()
        {
            return CheckIfDesired();
        }

        public void Update()
        {
            KnowsProp closestPropToAdopt = brain.knows.closestPropToAdopt;
            // A Missing prop also starts a search, but the drop and fetch below still run in the
            // same frame.
            if (closestPropToAdopt.positionState == KnowsProp.PositionState.Missing)
            {
                brain.brainStates.itemSearchState.SearchForProp(closestPropToAdopt);

            }
            if (brain.holder.holding != closestPropToAdopt.prop)
            {
                brain.holder.Drop();
            }
            brain.does.GoAndGet(closestPropToAdopt);
            // Checked after GoAndGet, so the frame that completes the pickup also finishes the
            // adoption.
            if (brain.holder.holding == closestPropToAdopt.prop)
            {
                closestPropToAdopt.tidyDecisions.FinishAdoption();
                brain.brainStates.reactionInspectItem.isDesired = true;
            }


            Ideal closestPropIdeal = closestPropToAdopt.prop.ideal;
            if (closestPropIdeal)
            {
                brain.imagines.SetIdeal(closestPropIdeal);
            }
        }
    }
