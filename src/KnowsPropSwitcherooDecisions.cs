using UnityEngine;

// These props have a second home, to which they may play hide and seek.
// When swapping back to preferredHome, this method checks whether the preferred space is empty.
public class KnowsPropSwitcherooDecisions
{
    public KnowsProp knowsProp;
    public bool isActive;
    public SwitcherooAdoptGroup switcherooGroup;
    public PropHome preferredHome;
    public KnowsPropSwitcherooDecisions(KnowsProp knowsprop) {
        this.knowsProp = knowsprop;
    }

	public void SetSwitcheroo(SwitcherooAdoptGroup switcherooGroup, PropHome preferredHome) {
		this.switcherooGroup = switcherooGroup;
        this.preferredHome = preferredHome;
        this.isActive = true;
    }

    public void ClearSwitcheroo() {
        this.isActive = false;
    }

    /// Is the item at home place (or pinned to one, in case it's not strictly speaking a pinnable)
    // This method is asymmetric.
    // When called with MyHome: We're only checking whether the original home of it is filled, not whether it's ACTUALLY there.
    private bool IsOccupying(KnowsProp knowsProp, PropHome propHome) {
        // For kinematic homes an out-of-place item still on the pin counts as occupying; for other
        // homes only an item at home counts.
        if (propHome.pinType == PinType.Kinematic) {
            // Users of this need occupation by a prop that's out of place too.
            return knowsProp.assumedToBeOnPin == propHome && knowsProp.positionState != KnowsProp.PositionState.Lost;
        }
        return knowsProp.currentHome == propHome && knowsProp.positionState == KnowsProp.PositionState.AtHome;
    }

    /// <summary>
    /// True when no other item occupies any home of the group.
    /// </summary>
    private bool RoomInFirstHome() {
        foreach (KnowsProp knowsProp in this.knowsProp.brain.knows.knowsItems) {
            // Skip the KnowsProp that owns this decision step. It's about the available space that
            // other props fill up.
            if (knowsProp == this.knowsProp) {
                continue;
            }
            foreach (PropHome propHome in this.switcherooGroup.homesOfGroup) {
                if (this.IsOccupying(knowsProp, propHome)) {
                    return false;
                }
            }
        }
        return true;
    }

    public void Update () {
        if (!this.isActive) {
            return;
        }
        // Returns early so the fallback does not override the preferred home.
        if (this.RoomInFirstHome()) {
            this.knowsProp.ChangeHome(this.preferredHome);
            return;
        }
        // NOTE: It's OK for the fallback to result in what's already its currentHome.
        // This is how the making space for others works - the discrepancy (not being seen, the tidyNeed being met)
        // will force the object to really go to the alternate. while not changing its current home.
        // In order for the outcome to be the same, no logic may be added after this.

        // Fallback logic: Use the group's fallback home.
        if (this.switcherooGroup.fallbackHome.propHome != null) {
            this.knowsProp.ChangeHome(this.switcherooGroup.fallbackHome.propHome);
        }
    }
}
