/*
 * Remembers a theft and plays a theft-shock reaction the first time the prop is seen afterwards.
 * RecordStolen keeps the pin the prop is on at that moment as the reaction home, and Update reacts
 * once and clears the flag.
 */
using UnityEngine;

public class KnowsPropPickPocketing
{
	private KnowsProp knowsProp;
    bool shouldReactWhenNextSeen;
    public PropHome reactionHome;

    public KnowsPropPickPocketing(KnowsProp knowsProp) {
        this.knowsProp = knowsProp;
    }

    public void RecordStolen() {
        this.reactionHome = this.knowsProp.prop.isPinnedTo;
        this.shouldReactWhenNextSeen = true;
    }

    public void BecomeAware() {
        if (this.shouldReactWhenNextSeen) {
            // The sitting reaction is used only when the brain is fully seated and the home has a
            // clip for it; otherwise the standard reaction plays.
            if (this.knowsProp.brain.body.sitter.isCompletelySeated && this.reactionHome.customTheftShockSittingReaction.clip) {
                this.knowsProp.brain.decides.GetTheftShocked(this.knowsProp, this.reactionHome.customTheftShockSittingReaction);
            }
            else {
                this.knowsProp.brain.decides.GetTheftShocked(this.knowsProp, this.reactionHome.customTheftShockReaction);
            }
            this.shouldReactWhenNextSeen = false;
        }
    }

    public void Update() {
        if (this.shouldReactWhenNextSeen && this.knowsProp.isSeen) {
            this.BecomeAware();
        }
    }
}
