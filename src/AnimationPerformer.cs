/*
 * Turns per-frame clip requests into one animator bool: Request puts the clip in a named override
 * slot, and Update writes and resets the flag.
 */
using UnityEngine;

public class AnimationPerformer
{
    public string paramaterName;
    public string defaultAnimationName;
    public AnimationClip currentClip;

    public Jukebox jukebox;
    private bool requested = false;

    public AnimationPerformer(Jukebox jukebox, string paramaterName, string defaultAnimationName)
    {
        this.jukebox = jukebox;
        this.paramaterName = paramaterName;
        this.defaultAnimationName = defaultAnimationName;
    }
    public void Request(AnimationClip clip)
    {
        if(currentClip != clip)
        {
            jukebox.SetClip(defaultAnimationName, clip);
            currentClip = clip;
        }

        requested = true;
    }

    /// <summary>
    /// Call once per frame after requests; without a new Request the bool goes false.
    /// </summary>
    public void Update()
    {
        jukebox.animator.SetBool(paramaterName, requested);
        requested = false;
    }

}
