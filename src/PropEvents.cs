/*
 * Holds the prop's event delegates and raises each one with the owning prop, doing nothing when no
 * listener is subscribed. Prop calls Grab, Drop, Impact, VanishExpected, OnPin and OnUnpin from
 * its pickup, put-down, collision, vanish and pinning code.
 */
using UnityEngine;

public class PropEvents {
    public Prop prop;

    public PropHolderEvent onDrop;
    public PropHolderEvent onGrab;
    public PropGooseEvent onHonkInMouth;
    public PropImpactEvent onImpact;
    public PropEvent onVanishExpected;
    public PropThrowEvent onThrow;
    public PropHomeEvent onPin;
    public PropHomeEvent onUnpin;

    public PropEvents(Prop prop) {
        this.prop = prop;
    }

    public void Drop(Holder holder) {
        if (onDrop != null) {
            // Holder is null when the prop is put down without one.
            onDrop(prop, holder);
        }
    }

    public void Grab(Holder holder) {
        if (onGrab != null) {
            onGrab(prop, holder);
        }
    }

    public void HonkInMouth(Goose goose) {
        if (onHonkInMouth != null) {
            // Argument order differs here: goose first, then prop.
            onHonkInMouth(goose, prop);
        }
    }

    public void Impact(Collision col) {
        if (onImpact != null) {
            // Only the collision is passed, not the prop.
            onImpact(col);
        }
    }

    public void VanishExpected() {
        if (onVanishExpected != null) {
            onVanishExpected(prop);
        }
    }

    public void OnPin(PropHome propHome) {
        if (onPin != null) {
            onPin(prop, propHome);
        }
    }

    public void OnUnpin(PropHome propHome) {
        if (onUnpin != null) {
            onUnpin(prop, propHome);
        }
    }

    public void OnThrow(Vector3 direction, PropLaunchEffect launchEffect) {
        if (onThrow != null) {
            onThrow(prop, direction, launchEffect);
        }
    }
}
