/*
 * Runs a one-time hat swap for the brain it belongs to. Start resolves the hats, pins and job by
 * registered name. Update then waits until the first hat is known and unavailable and re-homes
 * both hats.
 */
using UnityEngine;

public class Gardener : MonoBehaviour {
    [HideInInspector]
    public Brain brain;

    public string firstHatPinName;
    //where the item ends up
    [HideInInspector]
    public PropHome firstHatPin;
    public string secondHatHeadPinName;
    //so he can take it off
    [HideInInspector]
    public PropHome secondHatOnHead;

    public string firstHatName;
    //we wear and remove this
    [HideInInspector]
    public Prop firstHat;
    public string secondHatName;
    //the second hat he's on the look for
    [HideInInspector]
    public Prop secondHat;

    /// <summary>
    /// Name of the job that is switched off once the swap happens.
    /// </summary>
    public string hatJobName;
    [HideInInspector]
    private Job hatJob;

    [HideInInspector]
    private KnowsProp firstHatKnowsItem;
    [HideInInspector]
    private KnowsProp secondHatKnowsItem;

    /// <summary>
    /// Set once the swap has run, so it never repeats.
    /// </summary>
    [HideInInspector]
    public bool hatsSwapped;

    private void Awake() {
    }

    private void Start() {
        brain = GetComponentInParent<Brain>();
        hatJob = GameCollections.GetRegisteredObject<Job>(hatJobName);
        firstHat = GameCollections.GetRegisteredObject<Prop>(firstHatName);
        secondHat = GameCollections.GetRegisteredObject<Prop>(secondHatName);
        firstHatPin = GameCollections.GetRegisteredObject<PropHome>(firstHatPinName);
        secondHatOnHead = GameCollections.GetRegisteredObject<PropHome>(secondHatHeadPinName);
    }

    private void Update() {
        if (firstHatKnowsItem == null) {
            // Lookups repeat every frame until the brain returns a known entry for each hat.
            firstHatKnowsItem = brain.knows.GetKnowsProp(firstHat);
        }
        if (secondHatKnowsItem == null) {
            secondHatKnowsItem = brain.knows.GetKnowsProp(secondHat);
        }
        // Both hats must be known; the trigger is the first hat becoming unavailable.
        if (firstHatKnowsItem != null && secondHatKnowsItem != null && firstHatKnowsItem.unavailable && !hatsSwapped) {
            // The first hat's home becomes its pin, and the second hat's home becomes the head.
            firstHatKnowsItem.ChangeHome(firstHatPin);
            secondHatKnowsItem.ChangeHome(secondHatOnHead);
            hatsSwapped = true;
            hatJob.gameObject.SetActive(false);
        }
    }
}
