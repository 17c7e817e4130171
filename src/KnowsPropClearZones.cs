/*
 * Tracks which clear zone a prop is in, but acts on a change only once the prop is seen: the next
 * Update with the prop seen copies the zone into assumedClearZone, rehomes the prop to the zone's
 * drop-off point and flags it for clearing. The flag is dropped when the prop is put away or,
 * outside any zone, ends up held by the goose or away from the brain.
 */
using UnityEngine;

public class KnowsPropClearZones
{
    private KnowsProp knowsProp;
    public ClearZone currentClearZone;
    public ClearZone assumedClearZone;
    public bool needsClearing;
    bool hasChangedSinceLastSeen;

    public KnowsPropClearZones(KnowsProp knowsProp) {
        this.knowsProp = knowsProp;
    }

    public void EnterZone(ClearZone clearZone) {
        this.currentClearZone = clearZone;
        this.hasChangedSinceLastSeen = true;
    }

    public void ExitZone(ClearZone clearZone) {
        this.currentClearZone = null;
        this.hasChangedSinceLastSeen = true;
    }

    /// <summary>
    /// Forwards to the tidy decisions only on a real change, so repeated calls with the same value
    /// don't notify them again.
    /// </summary>
    public void SetNeedsClearing(bool needsClearing) {
        if (this.needsClearing != needsClearing) {
            this.knowsProp.tidyDecisions.SetNeedsClearing(needsClearing);
            this.needsClearing = needsClearing;
        }
    }

    public void Update() {
        if (this.hasChangedSinceLastSeen && this.knowsProp.isSeen) {
            this.assumedClearZone = this.currentClearZone;
            this.hasChangedSinceLastSeen = false;
            if (this.assumedClearZone != null) {
                if (this.knowsProp.brain.logVerbose) {
                    Debug.Log("" + this.knowsProp.brain.folk + " " + this.knowsProp.prop + " clear zone - lets use that main home", this.knowsProp.brain);
                }
                this.knowsProp.ChangeHome(this.assumedClearZone.dropOffPoint.propHome);
                this.SetNeedsClearing(true);
            }
        }

        if (this.needsClearing && this.knowsProp.isSeen && !this.knowsProp.isInMyHand && this.assumedClearZone == null) {
            // AssumedDistanceSqr is squared, so 1f means more than 1 unit away; a prop assumed 0.8
            // units off gives 0.64 and keeps needing clearing.
            if (this.knowsProp.isHeldByGoose || this.knowsProp.AssumedDistanceSqr() > 1f) {
                this.SetNeedsClearing(false);
            }
        }
    }

    public void SwapToFailedHome() {
        if (this.assumedClearZone != null && this.assumedClearZone.dropOffIfFailed.propHome) {
            this.knowsProp.ChangeHome(this.assumedClearZone.dropOffIfFailed.propHome);
        }
    }

    public void OnPutAway() {
        this.SetNeedsClearing(false);
    }
}
