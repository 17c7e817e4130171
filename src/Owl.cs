using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the head of teachingQueue, times it out, and removes it once the text object is inactive
/// again.
/// </summary>
public class Owl : MonoBehaviour
{
    private static Owl __Instance;
    private Animator myAnimator;
    private const string paramShowTeachMessage = "ShowTeachMessage";
    private const string paramStopTeachMessage = "StopTeachMessage";
    public LocalizedText textField; //The object containing all the localized text fields (child of the animated object). 
    [HideInInspector]
    public List<TeachingSwitchEffect> teachingQueue; //The list of all messages to teach, ordered by priority 
    public TeachingSwitchEffect lastShown; //Last message that was shown to the player
    private bool zeroIsShowing; //If the player is currently processing a teaching message that was on the zeroeth slot. 
    public float defaultDuration; //How much time we give in seconds to let the player read the text (by default). 
    private float timeOnScreen; //How long has the animation been showing
    private bool stopped; // Has the textobject animator ever been told to stop? so we don't keep on telling it to stop
    public float secondsToHalt; //if not zero, don't update the animator - to let other things take priority
    
    public static Owl instance
    {
        get
        {
            // With no Owl in the scene this logs and returns null, so the static helpers would
            // then throw.
            if (__Instance == null)
            {
                __Instance = FindObjectOfType<Owl>();
            }

            if (__Instance == null)
            {
                Debug.LogError("Need to add an instance to scene.");
            }
            return __Instance;
        }
    }

    private void Awake()
    {
        // The most recently awakened Owl replaces any earlier one.
        __Instance = this; //we do not want multiple versions of owl if we reload a scene.

    }
    // Use this for initialization
    void Start()
    {

        myAnimator = GetComponentInParent<Animator>(); //Gets the animator of the object with the text animation. 

    }

    /// <summary>
    /// Replaces any remaining halt rather than adding to it; zero or less lets Update continue at
    /// once.
    /// </summary>
    public static void HaltForTime(float seconds)
    {
        instance.secondsToHalt = seconds;
    }

    public static void AddToQueue(TeachingSwitchEffect teachingSwitchEffect)
    {
        // Appends with no sorting, so messages show in the order they were added.
        instance.teachingQueue.Add(teachingSwitchEffect);
    }

    private void StopTeaching()
    {
        if (teachingQueue.Count > 0)
        {
            myAnimator.SetTrigger(paramStopTeachMessage);
        }
    }

    private void ProcessQueue()
    {
        // The previous head was the one shown; drop it first or it would show again.
        if (zeroIsShowing)
        {
            teachingQueue.RemoveAt(0);
            zeroIsShowing = false;
        }

        if (teachingQueue.Count > 0)
        {
            // A cancelled head is dropped without showing; the next entry waits for a later frame.
            if (teachingQueue[0].isCancelled)
            {
                teachingQueue.RemoveAt(0);
            }
            else
            {
                Show(teachingQueue[0]);
                zeroIsShowing = true;
            }
        }
        
    }

    private void Show(TeachingSwitchEffect teachingSwitchEffect)
    {
       
        myAnimator.SetTrigger(paramShowTeachMessage);
        teachingSwitchEffect.RecordShown();
        timeOnScreen = 0;
        textField.ChangeText(teachingSwitchEffect.textKey, true, teachingSwitchEffect.dontLocalize, teachingSwitchEffect.keyboardOnlyTextKey, teachingSwitchEffect.singleJoyconOnlyTextKey, teachingSwitchEffect.keyboardMixedTextKey); //Will change the text of the text object IF there's a localized string to be changed to - that is if textKey isn't null. This is important because not every teaching message has simultaneous text on the screen (such as the owl's moves). 
        lastShown = teachingSwitchEffect;
        stopped = false;
    }

    private void Update()
    {
        // While halted nothing else runs, including queue processing.
        if (secondsToHalt > 0)
        {
            secondsToHalt -= Time.deltaTime;
            return;
        }
        // Active means a message is on screen; the queue only advances while inactive.
        if (textField.transform.parent.gameObject.activeSelf) //if the object with the text animation (lots of owls) is just an owl, then continue
        {
            if (textField.StringTableId != lastShown.textKey) //If the string changed, refresh. 
            {
                textField.ChangeText(lastShown.textKey);
            }
            timeOnScreen += Time.deltaTime; 
			float myDuration; 
			// An overrideDuration above zero applies to the current head only.
			if (teachingQueue.Count > 0 && teachingQueue[0].overrideDuration > 0) {
				myDuration = teachingQueue [0].overrideDuration; 
			} else {
				myDuration = defaultDuration;
			}
            // Cancelling stops a message at once, even a neverTimeout one; stopped makes OnOver
            // run once per show.
            if (!stopped && teachingQueue.Count > 0 && (teachingQueue[0].isCancelled || (timeOnScreen > myDuration && !teachingQueue[0].neverTimeout))) //If this teaching message has been on for longer than the moment, and the teaching queue isn't empty(from another script, say if the player popped on/off multiple messages and then this ones gets cancelled)
            {

                myAnimator.SetTrigger(paramStopTeachMessage); //Trigger the animation of it going Away. 
                lastShown.OnOver(); //Do something once the message is over. 
                stopped = true;
            }

            
        }
        else //If the text isn't currently showing, we might as well take this oppurtunity to process the queue. 
        {
            ProcessQueue(); //this will process the queue - if there's something to show, by calling the textObjectShow animator.
        }
    }



}
