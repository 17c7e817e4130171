using UnityEngine;

/// The brain's knowledge of a specific goose.
public class KnowsGoose {
    private Brain brain;
    public Goose goose;
    private Transform perceptionBone;

    public Vector3 assumedPosition;
    public float assumedDistance;
    public float previousAssumedDistance;
    public float trueDistanceToGoose;
    public bool locationUnknown;
    public bool justHonked;
    public bool isInShooZone;
    public bool isSensed;
    public ShooZone shooZone;
    public bool isInShooZoneHidingPlace;
    private Helpers.TimedValue<bool> isFlappingTimer;
    public bool isSeen;
    public bool isSeenAsDisguise;
    public bool isFirstSeen;
    public float lateralAssumedDistance {
        get {
            return Lateral.LateralVector(perceptionBone.position - this.assumedPosition).magnitude;
        }
    }
    
    public bool isFlapping {
        get {
            return this.isFlappingTimer.value;
        }
        set {
            this.isFlappingTimer.value = value;
            this.isFlappingTimer.timeLeft = 1f;
        }
    }
    public KnowsProp hasThisItemOfMine;
    /// When was the last time the brain successfully sensed the goose.
    public float lastTimeIKnewGoosePosition;

    /// Hearing Range
    private const float honkHearingDistance = 5.0f;
    private const float normalHearingDistance = 1.0f;
    private const float sneakHearingDistance = 1.0f;
    private const float declareLostDistance = 1.0f;

    /// What are the last sounds heard.
    public HearAtDistance heardHonk;
    public HearAtDistance heardFeet;

    /// What pose was seen last
    public GoosePose rememberedInThisPose;
    
    public KnowsGoose(Brain useThisBrain, Goose useThisGoose) {
        this.brain = useThisBrain;
        this.goose = useThisGoose;
        perceptionBone = brain.lookTarget.transform;
    }

    /// Instead of going to the base of the goose, we want to go to a position that will always be in view.
    public Vector3 AssumedPositionAtHeadHeight() {
        return this.assumedPosition + Vector3.up * 0.5f;
    }

    private KnowsProp GooseHasMyItem() {
        this.isFlappingTimer.Update();
        foreach (KnowsProp knowsProp in this.brain.knows.knowsItems) {
            if (goose.GooseHasItem(knowsProp.prop) && knowsProp.tidyDecisions.ShouldTakeItemFromGoose()) {
                return knowsProp;
            }
        }
        return null;
    }
    

    /// When we hear a honk, we set the heardHonk to be the last around, unless we've heard a closer one already and it hasn't been processed yet.
    public void HearHonk(HearAtDistance source) {
        // A honk is taken only if none is pending this frame or it is closer than the pending one;
        // a farther honk in the same frame triggers no reaction and no onHonk call.
        if (this.heardHonk == null || (source.transform.position-this.brain.cachedPosition).sqrMagnitude < (this.heardHonk.transform.position-this.brain.cachedPosition).sqrMagnitude) {
            // Reaction isn't always going to react to it, but use this if they will.
            this.brain.decides.ReactToHonk(source);
            this.heardHonk = source;
            if (this.brain.onHonk != null) {
                this.brain.onHonk(source);
            }
        }
    }

    public void HearFeet(HearAtDistance source) {
        // Keeps only the closest footstep source heard this frame; it is cleared at the end of
        // each Update.
        if (this.heardFeet == null || (source.transform.position-this.brain.cachedPosition).sqrMagnitude < (this.heardFeet.transform.position-this.brain.cachedPosition).sqrMagnitude) {
            this.heardFeet = source;
        }
    }

    /// <summary>
    /// Records a sensed position. Shoo zone, pose and held-item state are refreshed only when the
    /// goose is actually seen, since hearing gives no such detail.
    /// </summary>
    private void PerceiveAtPosition(Vector3 position, Vector3 perceptionPos, bool isSeen) {
        this.isSensed = true;
        this.lastTimeIKnewGoosePosition = Time.time;
        this.locationUnknown = false;
        this.assumedDistance = Vector3.Distance(position, perceptionPos);
        this.assumedPosition = position;
        if (isSeen) {
            this.shooZone = null;
            // If several zones list this folk as owner, the last one in the list wins.
            foreach (ShooZone shooZone in this.goose.shooZones) {
                if (shooZone.owners.Contains(this.brain.folk)) {
                    this.shooZone = shooZone;
                }
            }

            this.isInShooZone = this.shooZone != null;
            if (this.isInShooZone) {
                this.isInShooZoneHidingPlace = this.shooZone.GooseIsHiding(this.goose);
            }
            else {
                this.isInShooZoneHidingPlace = false;
            }

            this.isFlapping = this.goose.gooseWings.isFlapping;

            // Let's react to the goose's pose if we see it
            if (this.goose.goosePoser.currentPose && this.rememberedInThisPose == null) {
                brain.brainStates.reactionBecomePoseGrumpy.isDesired = true;
                brain.brainStates.reactionBecomePoseGrumpy.specificKnowsGoose = this;
            }
            this.rememberedInThisPose = this.goose.goosePoser.currentPose;

            // This is expensive to check, so we only check when we perceive the goose.
            this.hasThisItemOfMine = GooseHasMyItem();
        }
        else {
            // When not seen, shoo zone state is kept unless the goose is in no zone at all, so a
            // heard goose keeps its last seen zone.
            if (this.goose.shooZones.Count == 0) {
                this.shooZone = null;
                this.isInShooZone = false;
                this.isInShooZoneHidingPlace = false;
            }
        }
    }

    /// <summary>
    /// A disguise fools the brain only if the goose is well disguised, was not seen last frame, is
    /// in a pose not already remembered, and the real item it imitates is not visibly present.
    /// Seeing the goose for one frame breaks the disguise from then on.
    /// </summary>
    private bool DisguiseIsWorking(bool seenLastFrame) {
        bool isDisguisedImpression = this.goose.goosePoser.impressionType == GoosePose.ImpressionType.Disguised;
        bool wellDisguised = this.goose.goosePoser.isWellDisguised;
        // If we remember other (different) pose, or no, pose, then use this good old instance.
        bool notInThisPoseBefore = this.rememberedInThisPose == null || this.rememberedInThisPose != this.goose.goosePoser.currentPose;
        // If we're only seeing it as a disguise because of a real one right on top of it.
        bool isSeenAsDisguiseForARealOne = false;
        if (this.goose.goosePoser.currentPose && this.goose.goosePoser.currentPose.disguiseLooksLikeThis.propHome) {
            KnowsProp realItem = brain.knows.GetKnowsProp(this.goose.goosePoser.currentPose.disguiseLooksLikeThis.propHome.propReference.prop);
            if (realItem != null && realItem.isSeen && !realItem.isCurrentlyAMirage) {
                isSeenAsDisguiseForARealOne = true;
            }
        }
        return (isDisguisedImpression && wellDisguised && !seenLastFrame) && notInThisPoseBefore && !isSeenAsDisguiseForARealOne;
    }

    /// <summary>
    /// Unlike the inactive-goose branch in Update, this also clears flapping and the remembered
    /// pose, so a later pose sighting counts as new.
    /// </summary>
    public void BecomeLocationUnknown() {
        this.locationUnknown = true;
        this.assumedDistance = Mathf.Infinity;
        this.isInShooZone = false;
        this.isFlapping = false;
        this.hasThisItemOfMine = null;
        this.rememberedInThisPose = null;
    }

    /// Check vision and hearing.
    public void Update() {
        // Distances are measured at the brain's own height so that vertical offset of the look
        // bone does not count.
        Vector3 perceptionPos = this.perceptionBone.position;
        perceptionPos.y = this.brain.cachedPosition.y;

        // If the goose is deactivated, it's location is unknown.
        if (!this.goose.isActiveAndEnabled || !this.goose.head) {
            this.locationUnknown = true;
            this.assumedDistance = Mathf.Infinity;
            this.isInShooZone = false;
            this.hasThisItemOfMine = null;
            return;
        }

        // Saved before any perception so callers can compare this frame's distance with last
        // frame's.
        this.previousAssumedDistance = this.assumedDistance;
        this.trueDistanceToGoose = Vector3.Distance(perceptionPos, this.goose.transform.position);

        bool wasSeen = this.isSeen;
        bool wasSeenAsDisguise = this.isSeenAsDisguise;
        this.isSeen = this.brain.senses.CanSeeGoose(this.goose);
        // Note: We're regarding the goose as neither seen nor unseen until we got a chance to process 'is it a disguse'.
        if (this.isSeen) {
            this.isSeenAsDisguise = DisguiseIsWorking(wasSeen);
        }
        else
        {
            this.isSeenAsDisguise = false;
        }
        // A goose taken for a disguise is treated as unseen for all perception below.
        if (this.isSeenAsDisguise) {
            this.isSeen = false;
        }

        // A goose that was taken for a disguise last frame and is recognised now triggers the
        // surprise reaction.
        if (this.isSeen && wasSeenAsDisguise) {
            if (this.brain.logVerbose) {
                Debug.Log("" + this.brain + " Disguise Suprise!!", this.brain);
            }
            brain.brainStates.reactionDisguiseSurprise.isDesired = true;
            brain.brainStates.reactionDisguiseSurprise.specificKnowsGoose = this;
        }
        this.isFirstSeen = false;
        if (!wasSeen && this.isSeen) {
            this.isFirstSeen = true;
        }

        this.justHonked = this.heardHonk != null;

		// Hearing range runs from normal to sneak distance by walkLoudness, 0 giving normal and 1
		// giving sneak.
		bool heardFootsteps = this.trueDistanceToGoose < Mathf.Lerp(normalHearingDistance, sneakHearingDistance, this.goose.walkLoudness);

        // Sources are ranked: sight, then honk, then footsteps, then decay of the old guess.
        if (this.isSeen) {
            this.PerceiveAtPosition(this.goose.transform.position, perceptionPos, true);
        }
        else if (this.justHonked) {
            // Stash it under assumed position
            this.PerceiveAtPosition(this.heardHonk.transform.position + Vector3.down * 0.5f, perceptionPos, false);
        }
        else if (heardFootsteps && !this.goose.goosePoser.currentPose && !goose.visionTarget.isHidden) {
            // NOTE: This means a hunt won't start while the goose is disguised in a pose.
            // NOTE: Hacky: Ignore perception of the goose below the player's perception pos.
            // N.b. can't use assumedpos, but don't want to use trueposition as that will cause infinite (technically 15 second) loop.
            float maxFloorDifference = -0.5f;
            // Footsteps more than 0.5 below the brain's height are ignored, e.g. goose at y = 0.2
            // and brain at y = 1.0 gives -0.8, which is ignored.
            if (this.goose.transform.position.y - this.brain.cachedPosition.y > maxFloorDifference) {
                this.PerceiveAtPosition(this.goose.transform.position, perceptionPos, false);
            }
        }
        else if (!this.locationUnknown) {
            // No sense this frame: the brain keeps walking toward the last guess and gives up only
            // when within declareLostDistance and a cast shows the spot is empty.
            this.isSensed = false;
            this.assumedDistance = Vector3.Distance(perceptionPos, this.assumedPosition);
            // Trigger a backtrack when we get close to the assumed spot. Not to be closer than that, but just to give up if we can't find it.
            // If the goose moves around, it's very likely to trigger this backtrack!
            if (this.assumedDistance < declareLostDistance) {
                // Check if we can actually see the position with a cast.
                if (this.brain.senses.CanSeeWithCast(this.assumedPosition)) {
                    this.BecomeLocationUnknown();
                }
            }
        }

        // Update giving up on held tool if we can see it:
        if (this.hasThisItemOfMine != null && this.hasThisItemOfMine != GooseHasMyItem() && hasThisItemOfMine.prop == brain.holder.holding) {
            this.hasThisItemOfMine = null;
        }

        // Reset honk and heard feet unless we just heard it.
        this.heardHonk = null;
        this.heardFeet = null;
    }
}
