/*
 * Builds one character's picture of the props, homes, peck switches and geese it cares about, then
 * refreshes it each Update and picks targets from it. The constructor adopts props by ownership
 * through KnowsManager, attaches homes with ProcessHome, keeps the switches the brain owns and
 * makes a KnowsGoose for every goose. Update first updates the goose, prop and switch records. It
 * then derives the public choices that the brain's states read: nearest prop to tidy, nearest
 * missing prop, prop to adopt, most important bad switch and nearest watchable goose. Lookups are
 * linear scans that return null when nothing matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Knows {
    Brain brain;

    public KnowsProp closestKnowsItemThatNeedsTidying;

    public int totalNumberTidies = 0;

    public KnowsProp closestMissingKnowsItem;
    public bool wouldPreferToTidyThanSearch;

    public KnowsSwitch mostImportantBadSwitch;

    public KnowsProp closestPropToAdopt;
    /// <summary>
    /// Set by AnnounceJustLost and cleared by the second Update after the announcement, so it stays
    /// set across one Update pass. mostRecentlyLostItem is never cleared in this class.
    /// </summary>
    public KnowsProp justLostItem;
    public KnowsProp mostRecentlyLostItem;

    public GameObject nearestWatchable;
    public float nearestWatchableDistance;
    /// <summary>
    /// Range within which the closest goose can become nearestWatchable.
    /// </summary>
    float watchDistance = 2.7f;
    
    public bool canSeeTarget;
    public bool targetIsInFrontOfMe;

    public KnowsManager knowsManager;

    public List<KnowsProp> knowsItems;
    public KnowsGoose[] knowsGooses;
    public List<KnowsSwitch> knowsSwitches;
    public KnowsGoose closestKnowsGoose;
    public KnowsGoose closestKnowsGooseWithMyItem;

    bool isWet;
    public bool justGotWet;
    bool newLostItem = false;

    public Knows (Brain useThisBrain) {
        brain = useThisBrain;

        //Store goose csharp classes
        List<Goose> allGeese = GameManager.instance.allGeese;
        
        //Create the knowsmanager
        knowsManager = new KnowsManager(brain, this);

        //Use the knowsmanager to take in all the props
        knowsItems = new List<KnowsProp>();
        
        // Ownership is checked in order and the first match wins. Owners and extra owners adopt
        // normally. Non-cleaning owners adopt with dontTidy rules, which keeps the prop out of the
        // missing-prop search.
        foreach(var item in GameCollections.Instance.allProps) {
            if (item.owner == brain.myself) {
                knowsManager.AdoptPropIfNeeded(item);
            } else if (item.extraOwners.Contains(brain.myself)) {
                knowsManager.AdoptPropIfNeeded(item);
            } else if (item.nonCleaningOwners.Contains(brain.myself)) {
                knowsManager.AdoptPropIfNeeded(item).tidyDecisions.tidyRules = KnowsPropTidyRules.dontTidy;
            }
        }

        //Go over all homes. Make sure that when I see them, they reference me first.
        foreach(var propHome in GameCollections.Instance.allOtherHomes) {
            ProcessHome(propHome);
        }
        // Homes under this brain's own hierarchy mark their prop as high priority. This runs after
        // adoption because GetKnowsProp only finds props already in knowsItems.
        foreach (var propHome in brain.GetComponentsInChildren<PropHome>()) {
            if (propHome.propReference.prop) {
                GetKnowsProp(propHome.propReference.prop).priority = KnowsPropPriority.high;
            }
        }

        //Know switches
        knowsSwitches = new List<KnowsSwitch>();
        // Only switches owned by this brain are tracked, so MostImportantBadSwitch never sees the
        // others.
        foreach(var item in GameCollections.Instance.allPeckSwitches) {
            if (item.owner == brain.myself) {
                knowsSwitches.Add(new KnowsSwitch(brain, item, this));
            }
        }

        //Create the knowsgooses uswing the csharp classes
        knowsGooses = new KnowsGoose[allGeese.Count];
        int s = 0;
        // knowsGooses keeps the order of GameManager's allGeese. Index 0 is the default goose,
        // here and in ClosestKnowsGoose.
        foreach (var goose in allGeese) {
            knowsGooses[s] = new KnowsGoose(brain, goose);
            s++;     
        }
        closestKnowsGoose = knowsGooses[0];
    }

    /// <summary>
    /// homeForHowMany caps how many props the home is added to here. Example: a home for 2 with its
    /// own prop and no named people spends one use on that prop, so at most one other prop of its
    /// group gets it. The group pass skips props that already hold a home with the same group and
    /// stateNumber. When the first step added the home to its own prop, that prop matches itself
    /// and is not given the home twice. The unrestricted step needs an empty or null name list and
    /// the named step needs this brain's person in it, so the two never both run.
    /// </summary>
    public void ProcessHome(PropHome propHome) {
        int homeUsageLimit = propHome.homeForHowMany;

        //If the prop home doesn't have any restrictions on who it's for
        if (propHome.propReference.prop) {
            if (propHome.isOtherHomeForThesePeople == null || propHome.isOtherHomeForThesePeople.Count == 0) {
                homeUsageLimit--;
                KnowsProp knowsItem = GetKnowsProp(propHome.propReference.prop);
                if (knowsItem != null) {
                    knowsItem.otherHomes.Add(propHome);
                }
            }
        }

        //Next check if this home is in one of my truck job groups
        bool isOneOfMyGroups = false;
        foreach (var item in brain.myTruckJobGroups) {
            if (propHome.homeGroup == item) {
                isOneOfMyGroups = true;
                
            }
        }
        
        if (isOneOfMyGroups) {
            foreach (var knowsProp in knowsItems) {
                if (homeUsageLimit > 0) { //If there are still much usage left for this home
                    if (knowsProp.prop.propGroup == propHome.homeGroup) {
                        bool alreadyHas = false;
                        foreach (var homes in knowsProp.otherHomes) {
                            if (homes.homeGroup == propHome.homeGroup && homes.stateNumber == propHome.stateNumber) {
                                alreadyHas = true;
                            }
                        }
                        
                        if (!alreadyHas) {
                            homeUsageLimit--;
                            knowsProp.otherHomes.Add(propHome);
                        }
                    }
                }
            }
        }
        
        //Check if someone else's is listed by name. Actually this will be useful later for shared props/props not in their personal truck.
        if (propHome.isOtherHomeForThesePeople != null) {
            if (propHome.isOtherHomeForThesePeople.Contains(brain.specificPerson.who)) {
                if (propHome.propReference.prop == null) {
                    Debug.LogWarning(brain +" wants to use the home: "+ propHome +" but it has no prop");
                    return;
                }
                GetKnowsProp(propHome.propReference.prop).otherHomes.Add(propHome);
            }
        }
    }

    /// <summary>
    /// Matches by reference and returns null for a prop that is not in knowsItems.
    /// </summary>
    public KnowsProp GetKnowsProp(Prop prop) {
        foreach (var item in knowsItems) {
            if (item.prop == prop) {
                return item;
            }
        }
        return null;
    }
    
    public KnowsSwitch GetKnowsSwitch(PeckSwitch peckSwitch) {
        foreach (var item in knowsSwitches) {
            if (item.peckSwitch == peckSwitch) {
                return item;
            }
        }
        return null;
    }

    public KnowsGoose GetKnowsGoose(Goose goose) {
        foreach (var item in knowsGooses) {
            if (item.goose == goose) {
                return item;
            }
        }
        return null;
    }
    /// <summary>
    /// newLostItem shields the announcement from the next Update, which would otherwise clear
    /// justLostItem in that same pass.
    /// </summary>
    public void AnnounceJustLost(KnowsProp knowsItem) {
        justLostItem = knowsItem;
        mostRecentlyLostItem = knowsItem;
        newLostItem = true;
    }

    /// <summary>
    /// Counts every available prop that needs tidying into totalNumberTidies while picking one
    /// target. A prop whose current home is tidyFirst beats any prop whose home is not, whatever
    /// the distances; within the same class the shorter assumed handle distance wins. Example: a
    /// plain prop at 2 and a tidyFirst prop at 10 selects the tidyFirst one. distance stays
    /// Infinity when nothing qualifies.
    /// </summary>
    KnowsProp NearestKnowsPropThatNeedsTidying(out int totalNumberTidies, out float distance) {
        KnowsProp closest = null;
        distance = Mathf.Infinity;
        Vector3 cachedPosition = brain.cachedPosition;
        totalNumberTidies = 0;

        foreach(var item in knowsItems) {
            if (item.needsTidying && item.unavailable == false) {
                totalNumberTidies += 1;
                BeakHandle handle;
                float assumedDistance;
                item.AssumedClosestHandlePos(cachedPosition, out handle, out assumedDistance);

                bool newTidyingPriority = closest != null && closest.currentHome.tidyFirst == false && item.currentHome.tidyFirst == true;
                bool oldTidyingPriority = closest != null && closest.currentHome.tidyFirst == true && item.currentHome.tidyFirst == false;

                if (brain.holder.holding == item.prop) {//always consider it if i'm holding it. This is to prevent a bug that makes me think i need to tidy an item i'm already tidying, when it slightly moves apart from my claw for some reason.
                    // This -1 also comes out as distance, so Update sees the held prop as closer
                    // than any missing prop.
                    assumedDistance = -1f;
                }

                if (newTidyingPriority || (!oldTidyingPriority && assumedDistance < distance)) {
                    closest = item;
                    distance = assumedDistance;
                }
            }
        }

        return closest;
    }

    /// <summary>
    /// Compares squared distances and takes one square root at the end. With no missing prop the
    /// result is null and distance is the square root of Infinity, still Infinity. Props with
    /// dontTidy rules are skipped.
    /// </summary>
    KnowsProp NearestMissingKnowsProp(out float distance) {
        KnowsProp closest = null;
        float shortestSquared = Mathf.Infinity;
        
        Vector3 cachedPosition = brain.cachedPosition;
        
        foreach(var item in knowsItems) {
            if (item.positionState == KnowsProp.PositionState.Missing && item.tidyDecisions.tidyRules != KnowsPropTidyRules.dontTidy) {
                Vector3 to = item.assumedPosition - cachedPosition;

                float sqrMagnitude = to.sqrMagnitude;
                
                if (sqrMagnitude < shortestSquared) {
                    closest = item;
                    shortestSquared = sqrMagnitude;
                }
            }
        }

        distance = Mathf.Sqrt(shortestSquared);

        return closest;
    }
    
    /// <summary>
    /// Same squared-distance scan over props whose tidy decisions say they need adopting. Returns
    /// null when none do.
    /// </summary>
    KnowsProp NearestItemToAdopt() {
        KnowsProp closest = null;
        float shortestSquared = Mathf.Infinity;

        Vector3 cachedPosition = brain.cachedPosition;

        foreach(var item in knowsItems) {
            if (item.tidyDecisions.NeedsAdopting()) {
                Vector3 to = item.assumedPosition - cachedPosition;

                float sqrMagnitude = to.sqrMagnitude;

                if (sqrMagnitude < shortestSquared) {
                    closest = item;
                    shortestSquared = sqrMagnitude;
                }
            }
        }

        return closest;
    }
    
    /// <summary>
    /// A bad switch counts only when it is neither in use nor unavailable. Higher priority wins; at
    /// equal priority a higher peckSwitch.subPriority wins; only a tie in both falls back to the
    /// smaller squared distance. Example: two priority-1 switches with subPriority 0 at squared
    /// distances 9 and 4 pick the one at 4, in either order.
    /// </summary>
    KnowsSwitch MostImportantBadSwitch() {
        KnowsSwitch highestPriorityBad = null;
        float shortestSquared = Mathf.Infinity;

        Vector3 cachedPosition = brain.cachedPosition;

        foreach(var knowsSwitch in knowsSwitches) {
            if (knowsSwitch.isInBadState && knowsSwitch.isInUse == false && knowsSwitch.unavailable == false) {
                
                //check if this switch is a higher priority than existing bad switches
                if (highestPriorityBad == null || knowsSwitch.priority > highestPriorityBad.priority || (knowsSwitch.priority == highestPriorityBad.priority && knowsSwitch.peckSwitch.subPriority >= highestPriorityBad.peckSwitch.subPriority)) {
                    Vector3 to = knowsSwitch.peckSwitch.transform.position - cachedPosition;

                    float sqrMagnitude = to.sqrMagnitude;
                    bool outranks = highestPriorityBad == null || knowsSwitch.priority > highestPriorityBad.priority || knowsSwitch.peckSwitch.subPriority > highestPriorityBad.peckSwitch.subPriority;

                    if (outranks || sqrMagnitude < shortestSquared) {
                        highestPriorityBad = knowsSwitch;
                        shortestSquared = sqrMagnitude;
                    }
                }                
            }
        }

        return highestPriorityBad;
    }

    /// <summary>
    /// Picks the nearest active goose by squared distance. When none is active it falls back to the
    /// first goose, so the result is non-null whenever any goose exists, which Update relies on
    /// when it reads closestKnowsGoose.isSeen.
    /// </summary>
    KnowsGoose ClosestKnowsGoose() {
        KnowsGoose closest = null;
        float shortestDist = Mathf.Infinity;
        for (int i = 0; i < knowsGooses.Length; i++) {
            KnowsGoose knowsGoose = knowsGooses[i];
            float distance = (brain.cachedPosition - knowsGoose.goose.transform.position).sqrMagnitude;
            if (knowsGoose.goose.isActiveAndEnabled && distance < shortestDist) {
                shortestDist = distance;
                closest = knowsGoose; 
            }
        }
        if (closest == null) {
            closest = knowsGooses[0];
        }
        return closest;
    }

    /// <summary>
    /// Unlike ClosestKnowsGoose this has no fallback. It returns null when no active goose holds
    /// one of this brain's items.
    /// </summary>
    KnowsGoose ClosestKnowsGooseWithItem() {
        KnowsGoose closest = null;
        float shortestDist = Mathf.Infinity;
        for (int i = 0; i < knowsGooses.Length; i++) {
            KnowsGoose knowsGoose = knowsGooses[i];
            float distance = (brain.cachedPosition - knowsGoose.goose.transform.position).sqrMagnitude;
            if (knowsGoose.goose.isActiveAndEnabled && knowsGoose.hasThisItemOfMine != null && distance < shortestDist) {
                shortestDist = distance;
                closest = knowsGoose; 
            }
        }
        return closest;
    }

    /// <summary>
    /// Geese and props are updated before the selections below so those selections read this
    /// frame's state. Switches are likewise updated right before MostImportantBadSwitch.
    /// </summary>
    public void Update() {
        //Update goose knowledge
        foreach (KnowsGoose knowsGoose in knowsGooses) {
            knowsGoose.Update();
        }

        closestKnowsGoose = ClosestKnowsGoose();
        closestKnowsGooseWithMyItem = ClosestKnowsGooseWithItem();

        //Update item knowledge
        foreach (var knowsProp in knowsItems) {
            knowsProp.Update();
        }

        //handle just lost announcement ending
        if (newLostItem) {
            newLostItem = false;
        } else if (justLostItem != null) {
            justLostItem = null;
        }

        //check the closest out of place item
        float tidyDistance;
        closestKnowsItemThatNeedsTidying = NearestKnowsPropThatNeedsTidying(out totalNumberTidies, out tidyDistance);

        //check the closest missing item
        float missingDistance;
        closestMissingKnowsItem = NearestMissingKnowsProp(out missingDistance);

        closestPropToAdopt = NearestItemToAdopt();

        //check if approaching the missing item, whilst tidying the close out of place item
        wouldPreferToTidyThanSearch = false;
        // During a tidy follow-through the flag is forced true. Otherwise it needs no prop to
        // adopt, a missing prop, and a tidy target more than 3 units closer. Tidy at 2 and missing
        // at 6 gives 5 < 6, true; missing at 4 gives false. With no tidy target, tidyDistance is
        // Infinity and the flag stays false.
        if (brain.currentState == brain.brainStates.tidyState && brain.brainStates.tidyState.isInFollowthrough) {
            wouldPreferToTidyThanSearch = true;
        } else if (closestPropToAdopt == null && closestMissingKnowsItem != null) {
            float extraWhenTravelling = 3f;
            if (tidyDistance + extraWhenTravelling < missingDistance) {
                wouldPreferToTidyThanSearch = true;
            }
        }

        //Update switch knowledge
        foreach (KnowsSwitch item in knowsSwitches) {
            item.Update();
        }
        mostImportantBadSwitch = MostImportantBadSwitch();

        //Target if exists
        if (brain.target) {
            canSeeTarget = brain.senses.CanSee(brain.target);
            targetIsInFrontOfMe = brain.senses.IsInFrontOfMe(brain.target.transform.position, 90);
        } else {
            canSeeTarget = false;
            targetIsInFrontOfMe = false;
        }

        //Nearest watchable
        nearestWatchable = null;
        // The watch range is the starting bound. Only a goose that is seen, passes IsInFrontOfMe
        // with 90 and is closer than 2.7 becomes nearestWatchable.
        nearestWatchableDistance = watchDistance;
        if (closestKnowsGoose.isSeen && brain.senses.IsInFrontOfMe(closestKnowsGoose.assumedPosition, 90) && closestKnowsGoose.assumedDistance < nearestWatchableDistance) {
            nearestWatchableDistance = closestKnowsGoose.assumedDistance;
            nearestWatchable = closestKnowsGoose.goose.gameObject;
        }

        //Store if wet
        justGotWet = !isWet && brain.wet;
        isWet = brain.wet;
    }
}
