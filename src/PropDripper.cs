/*
 * Adds a drip effect to a prop as it leaves water that causes drips, and removes it when the prop
 * is back in such water, driven by the wettable's change event.
 */
using UnityEngine;

public class PropDripper {
    Prop prop;
    bool wasInDripWater;

    GameObject dripper;
    Wettable wettable;

    public PropDripper(Prop prop) {
        this.prop = prop;
        // Prop's Awake creates the Wettable before building this, so it is set here.
        wettable = prop.wettable;
        wettable.onChange += OnWettableChange;
    }

    public void OnWettableChange(Wettable wettable) {
        bool isInDripWater = wettable.kindsOfWet.causeDrips;
        if (isInDripWater) {
            if (dripper) {
                GameObject.Destroy(dripper);
            }
        } else if (wasInDripWater) {
            StartDripping();
        }
        wasInDripWater = isInDripWater;
    }

    private void StartDripping() {
        // Only one dripper exists at a time.
        if (dripper == null) {
            dripper = GameObject.Instantiate(BaseManager.instance.prefabs.dripperPrefab);
            // centerOfMass is in the body's local space, hence the direction transform.
            dripper.transform.position = prop.transform.position + prop.transform.TransformDirection(prop.rb.centerOfMass);
            dripper.transform.parent = prop.transform;
            dripper.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }
}
