/*
 * When a goose enters this trigger, plays the optional sound at this transform and makes the goose
 * shoo toward shooAim, showing particles unless hideShooParticles is set. Exits reach the tracker,
 * but nothing here subscribes to onRemove.
 */
using UnityEngine;

public class ShooTrigger : MonoBehaviour
{
    public Transform shooAim;
    public bool hideShooParticles;
    public TriggerTracker<Goose> triggerTracker;

    [FMODUnity.EventRef]
    public string soundEvent;

    /// <summary>
    /// A tracker already present in the public field is kept, and OnAdd is appended to its onAdd
    /// delegate.
    /// </summary>
    private void Awake() {
        if (triggerTracker == null) {
            triggerTracker = new TriggerTracker<Goose>();
        }
        triggerTracker.onAdd += OnAdd;
    }
    void OnTriggerEnter(Collider col) {
        if (triggerTracker == null) {
            triggerTracker = new TriggerTracker<Goose>();
        }
        triggerTracker.OnTriggerEnter(col);
    }
    void OnTriggerExit(Collider col) {
        if (triggerTracker == null) {
            triggerTracker = new TriggerTracker<Goose>();
        }
        triggerTracker.OnTriggerExit(col);
    }

    void OnAdd(Goose goose) {
        if (!string.IsNullOrEmpty(soundEvent)) {
            AudioManager.TriggerOneShotEvent(soundEvent, transform);
        }
        goose.gooseShooer.ShooTowards(shooAim.position, !hideShooParticles);
    }
}
