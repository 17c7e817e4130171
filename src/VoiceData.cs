/*
 * A data asset mapping animation voice events to audio event paths per speaker. GetVoiceEvent
 * finds the entry whose intName equals the animation event's int parameter; that entry's
 * VoiceEvents then picks the path for the speaking Folk. Each path field is an FMOD event
 * reference set in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;

/// <summary>
/// Lets the asset be created from the editor's Create menu under GooseData.
/// </summary>
[CreateAssetMenu(fileName = "VoiceData", menuName = "GooseData/VoiceData", order = 1)]
public class VoiceData : ScriptableObject
{
    [System.Serializable]
    public struct VoiceEvents
    {
        [EventRef]
        public string gardener;
        [EventRef]
        public string shopkeeper;
        [EventRef]
        public string wimp;
        [EventRef]
        public string tvShop;
        [EventRef]
        public string neighborClean;
        [EventRef]
        public string neighborMessy;
        [EventRef]
        public string cook;
        [EventRef]
        public string pubMan;
        [EventRef]
        public string pubWoman;
        [EventRef]
        public string gossipYellow;
        [EventRef]
        public string gossipBlue;
        [EventRef]
        public string oldMan;

        /// <summary>
        /// Checks the twelve handled speakers in turn; any other Folk value returns null.
        /// </summary>
        public string GetEvent(Folk speaker)
        {
            if (speaker == Folk.gardener)
            {
                return gardener;
            }

            if (speaker == Folk.shopkeeper)
            {
                return shopkeeper;
            }

            if (speaker == Folk.wimp)
            {
                return wimp;
            }

            if (speaker == Folk.tvShop)
            {
                return tvShop;
            }

            if (speaker == Folk.neighborClean)
            {
                return neighborClean;
            }

            if (speaker == Folk.neighborMessy)
            {
                return neighborMessy;
            }

            if (speaker == Folk.cook)
            {
                return cook;
            }

            if (speaker == Folk.pubMan)
            {
                return pubMan;
            }

            if (speaker == Folk.pubWoman)
            {
                return pubWoman;
            }
            if(speaker == Folk.gossipYellow)
            {
                return gossipYellow;
            }
            if(speaker == Folk.gossipBlue)
            {
                return gossipBlue;
            }
            if(speaker == Folk.oldMan)
            {
                return oldMan;
            }

            return null;
        }
        
    }

    /// <summary>
    /// One voice line keyed by intName; stringName is not read by the lookup here.
    /// </summary>
    [System.Serializable]
    public struct VoiceEventData
    {
        // animation event param.
        public string stringName;
        // animation Event 
        public int intName;
        public VoiceEvents events;
    }

    public List<VoiceEventData> allEvents;

    public string GetVoiceEvent(AnimationEvent animationEvent, Folk speaker)
    {
        VoiceEventData eventData = new VoiceEventData();
        bool didFind = false;
        // The first entry with a matching intName wins, so later duplicates are never used.
        foreach (VoiceEventData d in this.allEvents)
        {
            if (d.intName == animationEvent.intParameter)
            {
                didFind = true;
                eventData = d;
                break;
            }
        }

        // On a miss the method logs and returns a fixed message instead of an event path, so
        // callers get a non-null string here; a found entry can still yield null for an unhandled
        // speaker.
        if (!didFind)
        {
            Debug.LogWarning("Can't find voice event for int: " + animationEvent.intParameter + " speaker:" + speaker + " clip: " + animationEvent.animatorClipInfo.clip);
            return "Sorry. Couldn't find fmod event";
        }

        return eventData.events.GetEvent(speaker);
    }

}
