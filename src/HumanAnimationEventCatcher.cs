/*
 * Receives animation events raised by a human's clips on this object and forwards them to the
 * Brain found on this object or a parent. Pickup, put-away, footstep, switch and look-IK events go
 * to the body's job doer, and reaction switches go to the reaction doer. Sounds and voice lines go
 * to the audio manager at the hips, and punctuation goes to the brain's punctuation handler.
 */
using UnityEngine;

    public class HumanAnimationEventCatcher : MonoBehaviour
    {
        Brain brain;
        /// <summary>
        /// Adds verbose logs for switch events on this catcher even when the brain's own verbose
        /// flag is off.
        /// </summary>
        public bool logVerbose;

        private void Start()
        {
            brain = GetComponentInParent<Brain>();
        }


        public void AnimationPickUp(AnimationEvent animationEvent)
        {
            brain.body.jobDoer.EventPickUpJobItem(animationEvent);
        }

        public void AnimationPutAway(AnimationEvent animationEvent)
        {
            brain.body.jobDoer.AnimationPutAway(animationEvent);
        }

        public void SetCustomFootstepType(AnimationEvent animationEvent)
        {
            brain.body.jobDoer.SetCustomFootstepType(animationEvent);
        }

        private void PlayAudioEvent(AnimationEvent animationEvent)
        {
            // An event without a string parameter has no audio event to play, so it is logged with
            // its clip and skipped.
            if (string.IsNullOrEmpty(animationEvent.stringParameter))
            {
                Debug.Log(brain.folk + " animation event missing audio event reference in " + animationEvent.animatorClipInfo.clip);
                return;
            }
            AudioManager.TriggerOneShotEvent(animationEvent.stringParameter, brain.hips);
        }

        public void TriggerHeldItemAnimator(AnimationEvent animationEvent)
        {
            // Does nothing but warn, naming the clip that raised the event.
            Debug.LogWarning("trigger held item animator is no longer used. remove it from clip: " + animationEvent.animatorClipInfo.clip);
        }

        public void SetLookIKOverride(int setting)
        {
            if(brain.logVerbose) Debug.Log(brain.folk + " setting IK override for this clip: " + brain.body.jobDoer.GetCurrentJob(), brain);
            bool ikOverride;
            // 0 turns the override off; any other value turns it on.
            if(setting == 0)
            {
                ikOverride = false;
            }
            else
            {
                ikOverride = true;
            }
            brain.body.jobDoer.SetLookIKOverride(ikOverride);
        }

        public void UseSwitchOfJob(AnimationEvent animationEvent)
        {
            if(logVerbose || brain.logVerbose) Debug.Log(brain.folk + " is using the switch of job: " + animationEvent.intParameter, brain);

            brain.body.jobDoer.UseSwitchOfJob(animationEvent);
        }

        public void UseReactionSwitch(AnimationEvent animationEvent)
        {
            if (logVerbose || brain.logVerbose) Debug.Log(brain.folk + " is using reaction switch: " + animationEvent.intParameter, brain);

            brain.body.reactionDoer.UseReactionSwitch(animationEvent);
        }

        public void PlayVoice(AnimationEvent animationEvent)
        {
            AudioManager.TriggerOneShotEvent(brain.voiceData.GetVoiceEvent(animationEvent, brain.folk), brain.hips);
        }

        public void SetPunctuation(AnimationEvent animationEvent)
        {
            // A non-empty string parameter picks the punctuation by name; otherwise the event's
            // integer parameter is used.
            if (!string.IsNullOrEmpty(animationEvent.stringParameter))
            {
                brain.punctuates.SetPunctuation(animationEvent.stringParameter, true);
            }
            else
            {
                brain.punctuates.SetPunctuation(animationEvent.intParameter, true);
            }
        }

        public void ClearPunctuation()
        {
            brain.punctuates.ClearPunctuation();
        }

    }
