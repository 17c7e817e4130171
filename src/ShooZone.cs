/*
 * Registers itself in each goose's shooZones list while that goose is inside this trigger, and
 * exposes owner and hiding checks. Awake creates the tracker so trigger events can use it; Start
 * resolves each owner Folk to a Brain, assigns the add and remove callbacks and initializes the
 * prop and job references. OnDisable unregisters from every tracked goose and clears the tracker.
 */
using System.Collections.Generic;
using UnityEngine;

// Zone enabling owners to shoo based on trigger events. goose list is read only.
public class ShooZone : MonoBehaviour
{
    public List<Folk> owners;
    [HideInInspector]
    public List<Brain> brains;
    // transforms point for individual owners to move towards. if null, will try to find the Goose on Shoo
    public Transform[] shooTowards;
    public PropReference brandishProp;
    public JobReference cowerJob;
    public JobReference brandishFume;
    TriggerTracker<Goose> triggerTracker;
    [Header("read only")]
    public bool hasGoose;
    public int colliderCount;
    public GooseZone hidingSpot;
    public bool IsOwner(Folk folk) {
        return owners.Contains(folk);
    }
    private void Awake() {
        triggerTracker = new TriggerTracker<Goose>();
    }

    private void Start() {
        brains = new List<Brain>();
        foreach (Folk owner in owners) {
            // brains ends up in the same order as owners, one entry per owner.
            brains.Add(GameCollections.GetFolk(owner));
        }
        // Plain assignment replaces any handlers already on these delegates instead of adding to
        // them.
        triggerTracker.onAdd = OnAdd;
        triggerTracker.onRemove = OnRemove;
        brandishProp.Initialize();
        cowerJob.Initialize();
        brandishFume.Initialize();
    }

    void OnTriggerEnter(Collider col) {
        triggerTracker.OnTriggerEnter(col);
        colliderCount = triggerTracker.components.Count;
    }

    void OnTriggerExit(Collider col) {
        triggerTracker.OnTriggerExit(col);
        colliderCount = triggerTracker.components.Count;
    }
    void OnAdd(Goose goose) {
        hasGoose = true;
        goose.shooZones.Add(this);
    }
    void OnRemove(Goose goose) {
        hasGoose = false;
        goose.shooZones.Remove(this);
    }

    void OnDisable() {
        foreach (Goose goose in triggerTracker.components) {
            // Unity's bool conversion is false for destroyed objects, so geese destroyed while
            // inside are skipped.
            if (goose) { goose.shooZones.Remove(this); }
        }
        triggerTracker.Clear();
    }

    /// <summary>
    /// With no hiding spot assigned no goose counts as hiding; otherwise it asks whether that
    /// GooseZone currently holds the goose.
    /// </summary>
    public bool GooseIsHiding(Goose goose) {
        if (hidingSpot == null) {
            return false;
        }
        return hidingSpot.geese.Contains(goose);
    }
}
