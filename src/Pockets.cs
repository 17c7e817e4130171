/*
 * Lets a brain check whether a prop is pinned to one of its own homes, and pick up the prop on
 * such a home.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class Pockets
{

    public Pockets(Brain useThisBrain)
    {
        brain = useThisBrain;
    }

    public PropHome hasItemOnPin(Prop holdable)
    {
        if (holdable.isPinnedTo == null) return null;
        // Returns the pin only when it belongs to this brain; a pin owned by another brain gives
        // null.
        return holdable.isPinnedTo.parentBrain == brain ? holdable.isPinnedTo : null;
    }

    public void PickUpPinned(PropHome otherHome)
    {
        brain.holder.PickUp(otherHome.propReference.prop.GetClosestHandleHuman( brain.transform.position, false));
    }

    Brain brain;
}
