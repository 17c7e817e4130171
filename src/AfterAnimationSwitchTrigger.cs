/*
 * Watches for a matching switch state, then waits on an Animator layer and pecks the referenced
 * switch with no user once the animation is ready. SetState only raises a flag. Update turns that
 * flag into a waiting state on the next frame and polls AnimationReady on later frames, so the
 * peck comes at least two frames after the request.
 */
using UnityEngine;

// The purpose of this script is to delay triggering a switch after an animation has completed.

public class AfterAnimationSwitchTrigger : MonoBehaviour, ISwitchEffect
{
    public SwitchReference switchReference;
    private bool triggerNextFrame;
    private bool waitingToFire;
    public Animator animator;
    public int layer;
    public bool afterTransition;
    
    [Header("Debug")]
    public bool logVerbose;
    
    [Header("every state")] public int startState = -1;

    void Start()
    {
        switchReference.Initialize();
    }

    /// <summary>
    /// With afterTransition set, the layer counts as ready when no transition is running. Otherwise
    /// the current state's normalized time must exceed 1, meaning at least one full play-through:
    /// 1.02 passes and 0.98 keeps waiting.
    /// </summary>
    bool AnimationReady()
    {
        if (afterTransition)
        {
            return !animator.IsInTransition(layer);
        }
        else
        {
            return (animator.GetCurrentAnimatorStateInfo(layer).normalizedTime > 1f);
        }
    }
    
    void Update()
    {
        if (triggerNextFrame)
        {
            waitingToFire = true;
            triggerNextFrame = false;
        }   
        else if (waitingToFire)
        {
            if (AnimationReady())
            {
                if (logVerbose)
                {
                    Debug.Log(this + "ready to trigger switch" + switchReference.peckSwitch);
                }
                switchReference.peckSwitch.Peck(null);
                waitingToFire = false;
            }
        }
    }

    public void SetState(int i, SwitchUser user)
    {
        if (PeckSwitch.DoesSpecificStateMatch(startState, i))
        {
            if (logVerbose)
            {
                Debug.Log(this + "requesting switch" + switchReference.peckSwitch);
            }
            triggerNextFrame = true;
        }
    }
}
