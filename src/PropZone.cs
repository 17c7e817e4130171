/*
 * Tracks which props are inside this trigger and exposes the tracker's add and remove delegates so
 * other components, such as ScavengerHunt, can subscribe with +=. The getters create the tracker
 * on first access, so subscribers whose Start runs before this one can still hook in.
 */
using System.Collections.Generic;
using UnityEngine;

public class PropZone : MonoBehaviour
{
    TriggerTracker<Prop> triggerTracker;
    public TriggerTracker<Prop>.TriggerChange onAddProp { get {
            if (triggerTracker == null) {
                triggerTracker = new TriggerTracker<Prop>();
            }
            return triggerTracker.onAdd;
        }
        // The setter does not create the tracker, but a += calls the getter first, which does.
        set { triggerTracker.onAdd = value; }
    }
    public TriggerTracker<Prop>.TriggerChange onRemoveProp { get {
            if (triggerTracker == null) {
                triggerTracker = new TriggerTracker<Prop>();
            }
            return triggerTracker.onRemove;
        }
        set { triggerTracker.onRemove = value; }
    }
    [Header("read only")]
    public List<Prop> debugProps;
    /// <summary>
    /// The tracker's own list; debugProps points at the same list for inspector viewing.
    /// </summary>
    public List<Prop> props { get {
        return triggerTracker.components;
    } }

    /// <summary>
    /// Compares with exact equality against each prop's propGroup; an empty zone returns false.
    /// </summary>
    public bool HasPropOfGroup(PropGroup propGroup) {
        foreach (Prop p in props) {
            if (p.propGroup == propGroup) {
                return true;
            }
        }
        return false;
    }

    // Start is called before the first frame update
    void Start() {
        if (triggerTracker == null) {
            triggerTracker = new TriggerTracker<Prop>();
        }
        debugProps = triggerTracker.components;

    }
    void OnTriggerEnter(Collider col) {
        triggerTracker.OnTriggerEnter(col);
    }
    void OnTriggerExit(Collider col) {
        triggerTracker.OnTriggerExit(col);
    }
}
