using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(PropZone))]
public class ScavengerHunt : MonoBehaviour {

    PropZone propZone;
    List<Prop> presentAndUnheld;
    [System.Serializable]
    public class SubGoalInfo {
        public string subGoalName;
        string awardEventName;
        string unawardEventName;
        [HideInInspector]
        private bool hasSubGoal;

        /// <summary>
        /// The backing field changes only on a real change, so Award and Unaward each fire once per
        /// transition.
        /// </summary>
        private bool _isPresent;
        // set to false if not called by a sub-goal. used to also store whether it was awarded since that relies on when
        //  it is checked. now won't fire events for a subGoal that doesn't want a subGoal
        [HideInInspector]
        public bool isPresent {
            get { return _isPresent; }
            set {
                if (_isPresent != value) {
                    _isPresent = value;
                    if (value) {
                        // false to true
                        Award();
                    } else {
                        // true to false
                        Unaward();
                    }
                }
            }
        }

        public void Initialize() {
            // With an empty name the state is still tracked for completion, but no events are
            // fired.
            hasSubGoal = !string.IsNullOrEmpty(subGoalName);
            awardEventName = "awardSubGoal-" + subGoalName;
            unawardEventName = "unawardSubGoal-" + subGoalName;
        }

        void Award() {
            if (hasSubGoal) {
                Debug.Log("awarding: " + awardEventName);
                SwitchEventManager.TriggerEvent(awardEventName);
            }
        }
        void Unaward() {
            if (hasSubGoal) {
                // This logs "awarding" even when it unawards.
                Debug.Log("awarding: " + unawardEventName);
                SwitchEventManager.TriggerEvent(unawardEventName);
            }
        }
    }

    [System.Serializable]
    public class PropGroupHuntable {
        public PropGroup propGroup;
        public int requiredNumber = 1;
        public SubGoalInfo subGoalInfo;
        List<Prop> presentProps;

        // this is where things are different from Single/CollectionHuntable. things that need both could still be done by having three different sub-goals
        public void Refresh(Prop changedProp, bool changedPropIsPresent, ref bool possiblyCompleted, PropZone propZone) {
            // A prop leaving the zone is removed, even if it was never added because it was held.
            if (changedProp.MatchesPropGroup(propGroup)) {
                if (changedPropIsPresent) {
                    presentProps.Add(changedProp);
                }
                if (!changedPropIsPresent) {
                    presentProps.Remove(changedProp);
                }
                // For example, with a required number of 3, the third matching prop awards the
                // goal and the next removal unawards it.
                subGoalInfo.isPresent = presentProps.Count >= requiredNumber;
                if (subGoalInfo.isPresent & changedPropIsPresent) {
                    possiblyCompleted = true;
                }
            }
        }

        public void Initialize() {
            subGoalInfo.Initialize();
            presentProps = new List<Prop>();
        }
    }

    [System.Serializable]
    public class SingleHuntable {
        public PropReference propReference;
        public SubGoalInfo subGoalInfo;
        public void Refresh(Prop changedProp, bool changedPropIsPresent, ref bool possiblyCompleted) {
            // Compares to the resolved reference, so Initialize must run first.
            if (changedProp == propReference.prop) {
                subGoalInfo.isPresent = changedPropIsPresent;
                if (changedPropIsPresent) {
                    possiblyCompleted = true;
                }
            }
        }

        // intialize all prop references
        public void Initialize() {
            propReference.Initialize();
            subGoalInfo.Initialize();
        }
    }

    [System.Serializable]
    public class CollectionHuntable {
        public PropReference[] propReferences;
        public SubGoalInfo subGoalInfo;
        public void Refresh(Prop changedProp, bool changedPropIsPresent, ref bool possiblyCompleted, List<Prop> presentAndUnheld) {
            foreach (PropReference pr in propReferences) {
                if (changedProp == pr.prop) {
                    if (!changedPropIsPresent) {
                        subGoalInfo.isPresent = false;
                        // this is the change prop, so nothing left to do
                        return;
                    } else {
                        // the changed prop is present, so we want to check the others
                        foreach (PropReference innerPr in propReferences) {
                            // Uses the hunt's unheld list, so held props in the zone do not count.
                            if (innerPr != pr && !presentAndUnheld.Contains(innerPr.prop)) {
                                // at least one of them is absent, so we can't give the subHunt as complete.
                                // we need to return here, btw, so we don't loop again and give a false for the last checked prop
                                return;
                            }
                        }
                        // if we haven't returned, all of them must be accounted for
                        subGoalInfo.isPresent = true;
                        possiblyCompleted = true;
                    }
                }
            }}

        // intialize all prop references
        public void Initialize() {
            foreach (PropReference p in propReferences) {
                p.Initialize();
            }
            subGoalInfo.Initialize();
        }
    }

    public PropGroupHuntable[] propGroupHuntables;
    public SingleHuntable[] SingleHuntables;
    public CollectionHuntable[] CollectionHuntables;
    public string huntCompleteEventName;
    /// <summary>
    /// Once the hunt is complete, later changes are ignored, so the goals stay as they are.
    /// </summary>
    bool hasBeenCompleted = false;

    // Start is called before the first frame update
    void Start() {
        propZone = GetComponent<PropZone>();
        presentAndUnheld = new List<Prop>();
        propZone.onAddProp += AddPropToZone;
        propZone.onRemoveProp += RemovePropFromZone;

        foreach (SingleHuntable sh in SingleHuntables) {
            sh.Initialize();
        }
        foreach (CollectionHuntable ch in CollectionHuntables) {
            ch.Initialize();
        }
        foreach (PropGroupHuntable pgh in propGroupHuntables) {
            pgh.Initialize();
        }
    }

    void AddPropToZone(Prop prop) {
        // A held prop only counts after it is dropped inside the zone.
        if (prop.heldBy) {
            prop.propEvents.onDrop += PropIsDropped;
        } else {
            // seems redundant since onDrop is subscribed, but it goes off when props first get added. also, things could say
            // a prop is not grabbed but not trigger onDrop??
            presentAndUnheld.Add(prop);
            Refresh(prop, true);
        }
    }

    void PropIsDropped(Prop prop, Holder holder) {
        if (propZone.props.Contains(prop)) {
            // wouldn't be here if it was already here
            if (!presentAndUnheld.Contains(prop)) {
                presentAndUnheld.Add(prop);
                Refresh(prop, true);
            }
        }
        // The handler is removed on every drop, so it runs once for each time the prop was added
        // while held.
        prop.propEvents.onDrop -= PropIsDropped;
    }

    void RemovePropFromZone(Prop prop) {
        presentAndUnheld.Remove(prop);
        Refresh(prop, false);
    }

    void Refresh(Prop changedProp, bool changedPropIsPresent) {
        if (hasBeenCompleted) {
            return;
        }
        bool possiblyComplete = false;
        foreach (SingleHuntable singleHuntable in SingleHuntables) {
            singleHuntable.Refresh(changedProp, changedPropIsPresent, ref possiblyComplete);
        }
        foreach (CollectionHuntable collectionHuntable in CollectionHuntables) {
            collectionHuntable.Refresh(changedProp, changedPropIsPresent, ref possiblyComplete, presentAndUnheld);
        }
        // A prop with no group skips the group check, so group goals never count ungrouped props.
        if (changedProp.propGroup != PropGroup.none) {
            foreach (PropGroupHuntable pgh in propGroupHuntables) {
                pgh.Refresh(changedProp, changedPropIsPresent, ref possiblyComplete, propZone);
            }
        }
        // we don't want to check when a prop is absent, because maybe it wasn't part of the current completion
        if (possiblyComplete && changedPropIsPresent) {
            // The hunt is checked only after a gain, since a loss can never complete it.
            if (IsComplete()) {
                SwitchEventManager.TriggerEvent(huntCompleteEventName);
                hasBeenCompleted = true;
            }
        }
    }

    public bool IsComplete() {
        foreach (SingleHuntable hunt in SingleHuntables) {
            if (!hunt.subGoalInfo.isPresent) {
                return false;
            }
        }
        foreach (CollectionHuntable hunt in CollectionHuntables) {
            if (!hunt.subGoalInfo.isPresent) {
                return false;
            }
        }
        foreach (PropGroupHuntable hunt in propGroupHuntables) {
            if (!hunt.subGoalInfo.isPresent) {
                return false;
            }
        }
        return true;
    }
}
