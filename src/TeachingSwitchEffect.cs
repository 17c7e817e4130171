/*
 * Queues a hint with Owl when its switch reaches showSpecificState, and marks it cancelled on
 * hideSpecificState or when disabled. Unless allowRepeats is set, nothing is queued again after
 * RecordShown has been called. OnOver pecks onOverSwitch if that switch resolved.
 */
using UnityEngine;


public class TeachingSwitchEffect : MonoBehaviour, ISwitchEffect
{
    public int showSpecificState = 1;
    public int hideSpecificState = 0;

    public string textKey;
    public string singleJoyconOnlyTextKey;
    public string keyboardOnlyTextKey;
    public string keyboardMixedTextKey;
    
    public bool dontLocalize;
    public bool allowRepeats;
    bool hasShownOnce;
    public bool isCancelled;

    public SwitchReference onOverSwitch;
    
    [Header("timing")] 
    public bool neverTimeout;
    public float overrideDuration = -1f;

    public void Start()
    {
        onOverSwitch.Initialize();
    }

    public void SetState (int state, SwitchUser switchUser)
    {
        // Hide is checked before show, so if one state matches both, the hint ends up queued and
        // not cancelled.
        if (PeckSwitch.DoesSpecificStateMatch(hideSpecificState, state))
        {
            isCancelled = true;
        }

        if (PeckSwitch.DoesSpecificStateMatch(showSpecificState, state))
        {
            AddToQueue();
            isCancelled = false;
        }
    }

    public void AddToQueue()
    {
        if (hasShownOnce && !allowRepeats)
        {
            return;
        }

        Owl.AddToQueue(this);
    }

    public void RecordShown()
    {
        hasShownOnce = true;
    }

    public void OnOver()
    {
        if (onOverSwitch.peckSwitch)
        {
            onOverSwitch.peckSwitch.Peck(null);
        }
    }

    public void OnDisable()
    {
        isCancelled = true;
    }
}
