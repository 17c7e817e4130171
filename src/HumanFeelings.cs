/*
 * Each frame, matches the human's current brain state against a set of reaction emoters on this
 * object. Each emoter is enabled only while its state is current and disabled otherwise.
 */
using UnityEngine;
using UnityEngine.AI;

    public class HumanFeelings : MonoBehaviour
    {
        Brain brain;
        BrainStates states;
        public SingleEmoter scaredEmoter;
        public SingleEmoter searchEmoter;
        public SingleEmoter reactionTakenAbackEmoter;
        public SingleEmoter reactionStartledEmoter;
        public SingleEmoter reactionWetEmoter;
        public SingleEmoter reactionFoundYouEmoter;
        public SingleEmoter reactionTheftShockEmoter;
        public SingleEmoter dislodgeEmoter;

        // Use this for initialization
        void Start()
        {
            brain = GetComponent<Brain>();

        }

        // Update is called once per frame
        public void Update()
        {
            IHumanState currentState = brain.currentState;

            states = brain.brainStates;

            // The search emoter stays on across three states: searching, hearing a noise and the
            // sitting head check.
            searchEmoter.SetEnabled(
                (currentState == states.searchState || 
                currentState == states.reactionHeardNoise ||
                currentState == states.reactionSittingHeadCheck));
            // Every call passes false as well as true, so an emoter turns off on the frame its
            // state ends.
            reactionTakenAbackEmoter.SetEnabled(currentState == states.reactionTakenAback);
            reactionStartledEmoter.SetEnabled(currentState == states.reactionStartled);
            reactionWetEmoter.SetEnabled(currentState == states.reactionWet);
            reactionFoundYouEmoter.SetEnabled(currentState == states.reactionFoundYou);
            reactionTheftShockEmoter.SetEnabled(currentState == states.reactionTheftShock);

        }
    }
