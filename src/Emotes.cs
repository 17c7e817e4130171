/*
 * Shows the gardener's current brain state as an emoji particle effect. Each frame, Update walks a
 * fixed list of states. For the first one that is current and has a material assigned, it turns on
 * particle emission and swaps the renderer's material. When none matches, emission is turned off.
 */
using UnityEngine;
using UnityEngine.AI;

    public class Emotes : MonoBehaviour
    {
        /// <summary>
        /// Found once in Start from the scene object named "gardener", not from this object's
        /// hierarchy, so that object must exist with a Brain before Start runs.
        /// </summary>
        Brain brain;
        ParticleSystem emojiMaker;
        ParticleSystemRenderer emojiRenderer;
        Emotes emojiList;
        /// <summary>
        /// Each material may be left empty; an empty one makes its state fall through to later
        /// checks and, failing those, to switching emission off.
        /// </summary>
        public Material shooEmoji;
        public Material chaseEmoji;
        public Material idleEmoji;
        public Material runEmoji;
        public Material scaredEmoji;
        public Material tidyEmoji;
        public Material watchEmoji;
        public Material searchEmoji;
        public Material reactionTakenAbackEmoji;
        public Material reactionStartledEmoji;
        public Material reactionWetEmoji;
        public Material reactionThreatenEmoji;

        // Use this for initialization
        void Start()
        {
            brain = GameObject.Find("gardener").GetComponent<Brain>();
            emojiMaker = GetComponent<ParticleSystem>();
            emojiRenderer = GetComponent<ParticleSystemRenderer>();
        }

        // Update is called once per frame
        public void Update()
        {
            // The emission module is a handle to the particle system's settings, so setting
            // enabled on it changes the live system.
            var emojis = emojiMaker.emission;

            // Only one brain state is current, so at most one branch's state test passes; a match
            // without a material ends in the else branch.
            if (brain.currentState == brain.brainStates.shooState && shooEmoji)
            {
                emojis.enabled = true;
                emojiRenderer.material = shooEmoji;
            }
            else if (brain.currentState == brain.brainStates.chaseState && chaseEmoji)
            {
                emojis.enabled = true;
                emojiRenderer.material = chaseEmoji;
            }
            else if (brain.currentState == brain.brainStates.idleState && idleEmoji)
            {
                emojis.enabled = true;
                emojiRenderer.material = idleEmoji;
            }
            else if (brain.currentState == brain.brainStates.runState && runEmoji)
            {
                emojis.enabled = true;
                emojiRenderer.material = runEmoji;
            }
            else if (brain.currentState == brain.brainStates.scaredState && scaredEmoji)
            {
                emojis.enabled = true;
                emojiRenderer.material = scaredEmoji;
            }
            else if (brain.currentState == brain.brainStates.tidyState && tidyEmoji)
            {
                emojis.enabled = true;
                emojiRenderer.material = tidyEmoji;
            }
            else if (brain.currentState == brain.brainStates.watchState && watchEmoji)
            {
                emojis.enabled = true;
                emojiRenderer.material = watchEmoji;
            }
            else if (brain.currentState == brain.brainStates.searchState && searchEmoji)
            {
                emojis.enabled = true;
                emojiRenderer.material = searchEmoji;
            }
            else if (brain.currentState == brain.brainStates.reactionTakenAback && reactionTakenAbackEmoji)
            {
                emojis.enabled = true;
                emojiRenderer.material = reactionTakenAbackEmoji;
            }
            else if (brain.currentState == brain.brainStates.reactionStartled && reactionStartledEmoji)
            {
                emojis.enabled = true;
                emojiRenderer.material = reactionStartledEmoji;
            }
            else if (brain.currentState == brain.brainStates.reactionWet && reactionWetEmoji)
            {
                emojis.enabled = true;
                emojiRenderer.material = reactionWetEmoji;
            }
            else if (brain.currentState == brain.brainStates.reactionThreaten && reactionThreatenEmoji)
            {
                emojis.enabled = true;
                emojiRenderer.material = reactionThreatenEmoji;
            }
            else
            {
                // Emission is only written when it is on, so a human in an unlisted state leaves
                // it off without repeated writes.
                if (emojis.enabled)
                {
                    emojis.enabled = false;
                }
            }

        }


    }
