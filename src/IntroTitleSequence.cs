/*
 * Waits for the beginIntroTitleSequence event, then logs and fires the animator trigger of the
 * same name.
 */
using UnityEngine;

public class IntroTitleSequence : MonoBehaviour 
{

    public Animator myAnimator;

    public const string triggerParamName = "beginIntroTitleSequence";

    void Start()
    {
        SwitchEventManager.AddListener(triggerParamName, Begin);
    }

    void Begin()
    {
        Debug.Log("begining intro title sequence");
        myAnimator.SetTrigger(triggerParamName);
    }
}
