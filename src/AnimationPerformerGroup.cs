/*
 * Shares a fixed pool of placeholder clips among any number of requested clips. Each entry pairs
 * one placeholder with its index. A request reuses the entry already holding the clip, or takes
 * the front entry and overrides its placeholder in the Jukebox. The used entry moves to the back,
 * so the front is the least recently used. Update sends the choice to the animator as a bool and
 * an int.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class AnimationPerformerGroup
{

    public string boolParameterName,intParameterName;

    /// <summary>
    /// Pool entry whose intParameter is its index in defaultClips; currentClip stays null until a
    /// clip is assigned.
    /// </summary>
    public class AnimationPerformer2
    {
        public int intParameter;

        public AnimationClip defaultClip;
        public AnimationClip currentClip;

        public AnimationPerformer2(AnimationClip defaultClip, int intParameter)
        {
            this.defaultClip = defaultClip;
            this.intParameter = intParameter;
        }
    }

    public List<AnimationClip> defaultClips;

    AnimationPerformer2 currentPerformer;
    List<AnimationPerformer2> animationPerformers;

    Jukebox jukebox;
    bool requested = false;

    [Header("debug")]
    public bool logVerbose;

    public void Initialize(Jukebox jukebox)
    {
        this.jukebox = jukebox;

        animationPerformers = new List<AnimationPerformer2>();

        for (int i = 0; i < defaultClips.Count; i++)
        {
            animationPerformers.Add(new AnimationPerformer2(defaultClips[i], i));
        }

        // Starts with the last entry current; an empty defaultClips list throws here.
        currentPerformer = animationPerformers[defaultClips.Count - 1];
    }

    /// <summary>
    /// Queues the front entry's override in the Jukebox list without applying it; ApplyPreloads
    /// applies the batch, and extra preloads reuse the earliest entries.
    /// </summary>
    public void PreloadClip(AnimationClip clip)
    {
        AnimationPerformer2 performer = animationPerformers[0];
        performer.currentClip = clip;
        animationPerformers.Remove(performer);
        animationPerformers.Add(performer);
        jukebox.overrideList.Add(new KeyValuePair<AnimationClip, AnimationClip>(performer.defaultClip, performer.currentClip));
    }

    public void ApplyPreloads()
    {
        if (logVerbose)
        {
            foreach (KeyValuePair<AnimationClip, AnimationClip> pair in jukebox.overrideList)
            {
                Debug.Log("Preloading: attempting to override clip: " + pair.Key + " with " + pair.Value);
            }
        }
        jukebox.ApplyOverrideList();
    }

    public void Request(AnimationClip clip)
    {
        if (clip != currentPerformer.currentClip)
        {
            bool wasAlreadyInPerformerList = false;

            foreach (AnimationPerformer2 performer in animationPerformers)
            {
                if (performer.currentClip == clip)
                {
                    wasAlreadyInPerformerList = true;
                    currentPerformer = performer;
                    break;
                }
            }

            // Example: with entries holding A, B, C in that order, requesting D puts D on A's
            // entry and moves it to the back, giving B, C, D.
            if(!wasAlreadyInPerformerList)
            {
                currentPerformer = animationPerformers[0];
                currentPerformer.currentClip = clip;
                jukebox.SetClip(currentPerformer.defaultClip, clip);
                if (logVerbose)
                {
                    Debug.Log(jukebox.animator + " new performer required for clip: " + clip, jukebox.animator);
                }
            }

            animationPerformers.Remove(currentPerformer);
            animationPerformers.Add(currentPerformer);
        }

        requested = true;
    }

    public void Update()
    {
        jukebox.animator.SetBool(boolParameterName, requested);

        // The int is written only on requested frames and otherwise keeps its last value.
        if (requested)
        {
            jukebox.animator.SetInteger(intParameterName, currentPerformer.intParameter);
            requested = false;
        }
    }

}
