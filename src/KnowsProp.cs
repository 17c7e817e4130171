using System.Collections.Generic;
using UnityEngine;

/// All of the brain's knowledge of something.
public class KnowsProp
{
    public Prop prop;
    public Brain brain;
    public Vector3 assumedPosition;
    public enum PositionState {
        AtHome,
        OutOfPlace,
        Missing,
        Lost
    }
    public bool needsTidying;
    public bool unreachable;
    public float timePropWentUnreachable;
    private Vector3 unreachableLocation;
    public PositionState _positionState;

    /// <summary>
    /// The change handler runs only on a real change and sees the new value already stored.
    /// </summary>
    public PositionState positionState {
        get {
            return _positionState;
        }
        set {
            // Notify someone on change
            if (this._positionState != value && onPositionStateChange != null) {
                this._positionState = value;
                onPositionStateChange(this);
            }
            this._positionState = value;
        }
    }

    public bool unavailable {
        get {
            // Unreachable, missing or lost items are all treated as unavailable.
            return this.unreachable ||
                this.positionState == PositionState.Missing ||
                this.positionState == PositionState.Lost;
        }
    }
    public bool isSeen;
    private bool _isInUse;

    /// The brain will assume it's in use if this bool is true, for example because it's in my hand.
    /// Another option could be to query things like whether the brain is holding it, 
    /// but because it's less likely to get invalidated than positionStates, I thought it was safer to cache it.
    public bool isInUse {
        get {
            return this._isInUse;
        }
        set {
            // Recomputes needsTidying only on change, because taking or releasing an item shifts
            // whether it should be put away.
            if (this._isInUse != value) {
                this._isInUse = value;
                this.needsTidying = this.NeedsTidying();
            }
        }
    }
    public bool isCurrentlyAMirage;
    public bool isRememberedAsAMirage;
    public List<PropHome> otherHomes;
    public PropHome assumedToBeOnPin;
    public PropHome currentHome;
    public SettledPositionInformation settledPositionInformation;
    public KnowsPropPriority priority;
    public KnowsPropTidyDecisions tidyDecisions;
    public KnowsPropSwitcherooDecisions switcherooDecisions;
    public KnowsPropPickPocketing pickPocketing;
    public KnowsPropClearZones clearZones;

    // if not null, will use this ideal instead of the stock one, which is on the prop.
    public Ideal customIdeal;
    public bool magicallySeeNextFrame;
    public Holder assumedHolder;
	public Ideal ideal {
		get {
            if (this.customIdeal != null) {
                return this.customIdeal;
            }
            return this.prop.ideal;
        }
    }

    // Notifications, for limited use.
	public  System.Action<KnowsProp> onPositionStateChange;
    public bool isHeldByGoose {
        get {
            // Only the closest goose's held item counts.
            return this.brain.knows.closestKnowsGoose.hasThisItemOfMine == this;
        }
    }

    public bool isOnMyPin {
        get {
            return (bool)brain.pockets.hasItemOnPin(prop);
        }
    }
    // This tweak adds a way to quickly inform systems that something has settled once,
    // to prevent recalculating the next place for a pin's or pinner's position during an animation, 
    // when things are still similar in terms of rigidbody sleeping.
    public bool settledOnce;
	public bool isInMyHand {
        get {
            return this.brain.holder.holding == this.prop;
        }
    }

    public KnowsProp(Brain useThisBrain, Prop item) {
        this.otherHomes = new List<PropHome>();
        this.brain = useThisBrain;
        this.prop = item;
        // Knowledge starts by assuming the prop is at its start home.
        this.assumedPosition = this.prop.startHome.transform.position;
        this.priority = KnowsPropPriority.low;
        
        // Cache subsystems
        this.prop.propEvents.onVanishExpected += this.OnVanishExpected;
        this.tidyDecisions = new KnowsPropTidyDecisions(this);
        this.switcherooDecisions = new KnowsPropSwitcherooDecisions(this);
        this.pickPocketing = new KnowsPropPickPocketing(this);
        this.clearZones = new KnowsPropClearZones(this);

        this.currentHome = this.prop.startHome;
        if (this.prop.isPinnedTo && this.prop.isPinnedTo.awareOfPinBeforePropIsSeen) {
            this.assumedToBeOnPin = this.prop.isPinnedTo;
        }
        this.positionState = PositionState.AtHome;
        this.settledPositionInformation = new SettledPositionInformation(this);
    }

    /// <summary>
    /// Determines whether the current state of pos&rot are either in place on home or dynamically allowed to move still.
    /// </summary>
    private bool IsOutOfPlace() {
        // On own pin but not pinned there
        if (this.assumedToBeOnPin == this.currentHome) {
            if (this.brain.logVerbose && this.prop.useVerboseLogging) {
                Debug.Log(this.brain.folk + " " + this.prop + " not out of place because pin is home");
            }
            return false;
        }
        
        // on someone else's pin
        if (this.assumedToBeOnPin != null)  {
            if (this.brain.logVerbose && this.prop.useVerboseLogging) {
                Debug.Log(this.brain.folk + " " + this.prop + " out of place because on wrong pin");
            }
            return true;
        }
        
        // Required to pin but not pinned
        if (this.currentHome.pinType == PinType.Kinematic) {
            if (this.brain.logVerbose && this.prop.useVerboseLogging) {
                Debug.Log(this.brain.folk + " " + this.prop + " out of place because must be pinned");
            }
            return true;
        }

        var positionDelta = this.prop.transform.position - this.settledPositionInformation.settledPosition;
        var sqrPositionDelta = positionDelta.sqrMagnitude;
        var angleDelta = Quaternion.Angle(this.prop.transform.rotation, this.settledPositionInformation.settledRotation);

        // If the item has been moved (or knocked down), then consider it out of place.
        float positionDeltaTolerance = 0.2f;
        float angleDeltaTolerance = 30f;
        // A home with its own distance tolerance ignores rotation, e.g. a tolerance of 0.5 accepts
        // any angle within 0.5 units; otherwise more than 0.2 units or 30 degrees counts as moved.
        if (this.currentHome.distanceTolerance > 0) {
            positionDeltaTolerance = this.currentHome.distanceTolerance;
            angleDeltaTolerance = Mathf.Infinity;
        }
        bool isOutOfPlace = sqrPositionDelta > (positionDeltaTolerance*positionDeltaTolerance) || angleDelta > angleDeltaTolerance;
        if (this.brain.logVerbose && this.prop.useVerboseLogging) {
            Debug.Log(this.brain.folk + " " + this.prop + " comes down to position. Bad position?: " + isOutOfPlace);
        }
        return isOutOfPlace;
    }

    /// <summary>
    /// Checks run in priority order: tidy rules, in use and no-tidy pins veto; held by me or by a
    /// goose requires tidying; held by another person does not.
    /// </summary>
    private bool NeedsTidying() {
        if (!this.tidyDecisions.NeedsTidying()) {
            return false;
        }

        if (this.isInUse) {
            return false;
        }

        if (this.assumedToBeOnPin && this.assumedToBeOnPin.neverTidyFromThisHome) {
            return false;
        }
        
        // Is the brain holding it
        if (this.assumedHolder == this.brain.holder) {
            return true;
        }

        // Is someone else holding it
        if (this.assumedHolder != null) {

            // Check whether the goose is the new holder, since it may be that in that case it's still this brains responsibility, even if it's in the goose's beak.
            if (this.assumedHolder == this.brain.holder || this.assumedHolder.goose != null) {
                return true;
            }
            return false;
        }

        // Does it need holding, but isn't pinned
        if (this.currentHome.pinType == PinType.Kinematic && !this.settledPositionInformation.settled) {
            return false;
        }

        // Is it neither out of place nor missing? (i.e. it's astate == home
        return this.positionState != PositionState.AtHome;
    }

    /// <summary>
    /// Move the object to a new home, for example, because it was out of place.
    /// </summary>
    public void ChangeHome(PropHome newOtherHome) {
        if (this.currentHome == newOtherHome) {
            return;
        }
        if (this.brain.logVerbose) {
            Debug.Log("" + this.brain.folk + " changing the home of: " + this.prop.gameObject + " to: " + newOtherHome.gameObject.name);
        }
        this.currentHome = newOtherHome;
        // The new home's pose becomes the settled reference, so IsOutOfPlace measures against it.
        this.settledPositionInformation.SetSettledPosition(this.currentHome.transform);
        // Moving home to the pin it sits on means it is already tidy.
        if (newOtherHome == this.assumedToBeOnPin) {
            this.needsTidying = false;
        }
        else {
            this.needsTidying = true;
        }
    }

    /// <summary>
    /// Immediately snap an object away, without animation.
    /// </summary>
    public void SnapHome() {
        this.clearZones.OnPutAway();
        prop.SafelySnap(this.currentHome);
        this.prop.propNMOController.RemoveCloseby(this.brain);
        this.settledPositionInformation.Unsettle();
        // Forces a sighting next Update so the snapped position is accepted even without line of
        // sight.
        this.magicallySeeNextFrame = true;
    }

    public void DeclareLost(bool expected = false) {
        if (this.brain.logVerbose) {
            Debug.Log("" + this.brain.folk + " item must be lost: " + this.prop.gameObject, this.brain);
        }
        this.positionState = PositionState.Lost;
        // Expected losses, such as scripted vanishing, are not announced.
        if (!expected) {
            this.brain.knows.AnnounceJustLost(this);
        }
    }

    private void OnVanishExpected(Prop prop) {
        this.positionState = PositionState.Lost;
    }

    public void OnFinishTidy() {
        this.clearZones.SwapToFailedHome();
    }

    public void DeclareUnreachable() {
        if (!this.unreachable) {
            if (this.brain.logVerbose) {
                Debug.Log(this.brain.folk + " declaring " + this.prop + " unreachable");
            }
            this.timePropWentUnreachable = Time.time;
            this.unreachable = true;
        }
        // The location is refreshed every call, but the timestamp only on the first call, so the
        // 60 second retry runs from the first failure.
        this.unreachableLocation = this.prop.transform.position;
    }

    /// <summary>
    /// Returns the nearest handle usable by people, at the assumed position but with the current
    /// rotation; with no such handle it returns Vector3.zero, null and infinite distance.
    /// </summary>
    public Vector3 AssumedClosestHandlePos(Vector3 position, out BeakHandle closestHandle, out float sqrDistance) {            
        sqrDistance = Mathf.Infinity;
        Vector3 closestBreakHandlePos = Vector3.zero;
        closestHandle = null;
        foreach (BeakHandle beakHandle in this.prop.beakHandles) {
            if (!beakHandle.notForHuman) {
                Vector3 breakHandleAtAssumedCoordinate = beakHandle.HandlePositionAtOtherLocation(this.assumedPosition, this.prop.transform.rotation);
                float distanceToBeakHandle = (position - breakHandleAtAssumedCoordinate).sqrMagnitude;
                if (distanceToBeakHandle < sqrDistance) {
                    sqrDistance = distanceToBeakHandle;
                    closestBreakHandlePos = breakHandleAtAssumedCoordinate;
                    closestHandle = beakHandle;
                }
            }
        }
        return closestBreakHandlePos;
    }

    public float AssumedDistanceSqr() {
        return (this.brain.transform.position - this.assumedPosition).sqrMagnitude;
    }
    
    public float AssumedLateralDistanceSqr() {
        return Lateral.LateralVector(this.brain.transform.position - this.assumedPosition).sqrMagnitude;
    }

    /// Update the knowledge of the item.
    /// Uses cache: owner of rigidbody
    public void Update() {
        Vector3 aPos = this.prop.transform.position;

        // There are moments when an object is thrown that its actual settled position is still unknown, but the prop learns from this new assumedPosition
        if (!settledOnce && this.settledPositionInformation.settled) {
            settledOnce = true;
            assumedPosition = aPos;
        }
        this.settledPositionInformation.Update();
        bool lastTidyNeed = this.needsTidying;
        this.isSeen = false;
        this.isCurrentlyAMirage = false;
        if (!this.prop.isActiveAndEnabled) {
            this.positionState = PositionState.Lost;
            this.needsTidying = false;
        }
        else if (this.brain.holder.holding == this.prop || this.brain.pockets.hasItemOnPin(this.prop) || this.brain.senses.CanSeeWithCast(aPos) || magicallySeeNextFrame ||
                    (this.positionState == PositionState.Lost && this.prop.isPinnedTo && this.prop.isPinnedTo.awareHereIfLost)) {
            this.isSeen = true;
            this.isRememberedAsAMirage = false;
            this.assumedPosition = aPos;

            this.assumedToBeOnPin = this.prop.isPinnedTo;
            this.assumedHolder = this.prop.heldBy;

            if (this.IsOutOfPlace()) {
                this.positionState = PositionState.OutOfPlace;
            }
            else {
                this.positionState = PositionState.AtHome;
            }
            if (this.brain.logVerbose && this.prop.useVerboseLogging) {
                Debug.Log("" + this.brain.folk + " my " + this.prop + " is sensed and the position state is " + this.positionState);
            }
            this.needsTidying = this.NeedsTidying();
            if (this.unreachable) {
                // An unreachable item is retried once it moves farther than
                // targetIsSameMaxDistance from where it failed.
                if ((aPos - this.unreachableLocation).sqrMagnitude > Grease.targetIsSameMaxDistance * Grease.targetIsSameMaxDistance) {
                    Debug.Log("" + this.brain.folk + " the " + this.prop.gameObject.name + " seems to have moved, maybe I can reach it.", this.brain);
                    // Re-approachable. Whether it's out of place or picked up by a goose, it might be placeable right where the unreachable prop was.
                    this.unreachable = false;
                }
            }
        }
        // Cache: Sense having from rigidbody - goose held will still make a noise
        // Already considering: this.prop.isActiveAndEnabled
        else if (this.brain.senses.CanHearSources(this.prop.hearAtDistances)) {
            this.assumedPosition = aPos;
        }
        else if (this.currentHome.disguisedGoose != null && brain.knows.GetKnowsGoose(this.currentHome.disguisedGoose).isSeenAsDisguise){
            // If we think the thing is at the current home (most common thing), but we see the home is a disguise mirroring, it's confusion time.
            if (this.brain.logVerbose) {
                Debug.Log("" + this.brain.folk + " it's a mirage", this.brain);
            }

            this.positionState = PositionState.AtHome;
            this.isSeen = true;
            this.isCurrentlyAMirage = true;
            this.isRememberedAsAMirage = true;
            this.assumedPosition = this.currentHome.transform.position;
            this.assumedHolder = null;
            this.needsTidying = false;
        }
        else if (this.positionState == PositionState.AtHome || this.positionState == PositionState.OutOfPlace) {           
            // The item is judged gone only when its assumed spot is visible and the item is more
            // than 0.3 units from it.
            if ((this.assumedPosition - this.prop.gameObject.transform.position).sqrMagnitude > 0.3f * 0.3f && this.brain.senses.CanSeeWithCast(this.assumedPosition)) {

                // Disguised geese are very much likely to cause an item to seem missing
                if (!this.currentHome.disguisedGoose || !((this.currentHome.transform.position-this.assumedPosition).sqrMagnitude < 0.3f * 0.3f)) {
                    // Conditions to assume it's lost rather than missing:
                    if ((this.assumedHolder && this.assumedHolder.brain) || this.assumedToBeOnPin && this.assumedToBeOnPin.neverTidyFromThisHome) {
                        // It might be going missing, but whose hand is it going missing from.
                        this.positionState = PositionState.Lost;
                    }
                    // Assumed pinned to a home of a goose?
                    else if (this.assumedToBeOnPin && this.assumedToBeOnPin == this.currentHome && this.assumedToBeOnPin.parentGoose != null) {
                        this.positionState = PositionState.Lost;
                    }
                    else {
                        if (this.brain.logVerbose) {
                            Debug.Log("" + this.brain.folk + " item seems missing " + this.prop.gameObject, this.brain);
                        }
                        this.positionState = PositionState.Missing;
                    }
                }
            }
        }

        // When changing current home, consider the homes with takeOverWhenMoved.
        if (!lastTidyNeed && this.needsTidying) {
            foreach (PropHome otherHome in this.otherHomes) {
                if (otherHome.takeOverWhenMoved) {
                    this.ChangeHome(otherHome);
                }
            }
        }

        if (this.isSeen && this.currentHome.hasSwapIfClosers) {
            foreach (PropHomeReference swapIfCloser in this.currentHome.swapIfClosers) {
                if (swapIfCloser.propHome == null) {
                    // References are set up lazily when first needed.
                    swapIfCloser.Initialize();
                }
                if (swapIfCloser.propHome.isActiveAndEnabled) {
                    if (!this.currentHome.isActiveAndEnabled || swapIfCloser.propHome.swapToMeZone.props.Contains(this.prop)) {
                        this.ChangeHome(swapIfCloser.propHome);
                    }
                }
            }
        }

        if (this.unreachable) {
            // An unreachable item on a pin is retried 60 seconds after first being declared
            // unreachable.
            if (this.assumedToBeOnPin && Time.time - 60 > this.timePropWentUnreachable) {
                if (this.brain.logVerbose) {
                    Debug.Log(this.brain + "time to try reaching for the prop: " + this.prop + " again", this.brain);
                }
                this.unreachable = false;
            }
        }
        this.tidyDecisions.Update();
        this.switcherooDecisions.Update();
        this.pickPocketing.Update();
        this.clearZones.Update();
        // Cleared last so that every check above sees the forced sighting once.
        this.magicallySeeNextFrame = false;
    }
}
