/*
 * Wraps an animator's controller in a per-instance override controller and batches clip
 * replacements. Pairs collect in overrideList, and ApplyOverrideList sends them at once and
 * empties the list. Initialize must run before any other call.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Jukebox
{
    [HideInInspector]
    AnimatorOverrideController animatorOverrideController;

    [HideInInspector]
    public Animator animator;

    [HideInInspector]
    public List<KeyValuePair<AnimationClip, AnimationClip>> overrideList;

    public void Initialize(Animator animator)
    {
        // A new override controller per animator keeps these overrides off the shared controller
        // asset.
        animatorOverrideController = new AnimatorOverrideController(animator.runtimeAnimatorController);
        animatorOverrideController.name = animator.runtimeAnimatorController.name + " jukebox";
        animator.runtimeAnimatorController = animatorOverrideController;

        this.animator = animator;

        overrideList = new List<KeyValuePair<AnimationClip, AnimationClip>>();
    }

    public void SetClip(string name, AnimationClip clip)
    {
        animatorOverrideController[name] = clip;
    }
    /// <summary>
    /// Also flushes any pairs already queued, such as pending preloads.
    /// </summary>
    public void SetClip(AnimationClip oldClip, AnimationClip newClip)
    {
        overrideList.Add(new KeyValuePair<AnimationClip, AnimationClip>(oldClip, newClip));
        ApplyOverrideList();
    }
    public void SetClips(AnimationOverrideSet.SingleOverride[] overrides)
    {

        foreach (AnimationOverrideSet.SingleOverride o in overrides)
        {
            overrideList.Add(new KeyValuePair<AnimationClip, AnimationClip>(o.defaultClip, o.clip));
        }

        ApplyOverrideList();

    }

    public void ApplyOverrideList()
    {
        animatorOverrideController.ApplyOverrides(overrideList);
        // Cleared so each pair is sent only once.
        overrideList.Clear();
    }
}
