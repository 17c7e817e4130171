using System.Collections.Generic;
using UnityEngine;

public class PropHome : MonoBehaviour {
    //a prop home is very similar to a node but with more getters and setters to specify a specific home
	//static PropHolders are usually referenced in prophome

    //we can often use prop homes as places to reference things in the world with regards to props
    public PropReference propReference;

    public bool startHere;
    [Header("Pin Settings")]
    public PinType pinType;
    public bool pinnedShouldNotCollide;
    public bool takeOverWhenMoved;
    public bool handlesNotBeakableWhenPinned;
    [Header("Human Use")]
    public JobReference putAwayWithJob;
    public JobReference[] alternativePutAwayJobs;
    public bool hideIdeal;
    public bool neverTidyFromThisHome;
    public bool tidyFirst;
    [Tooltip("only works with kinematic home")] public JobReference pickUpWithJob;
    public bool awareHereIfLost;
    public bool awareOfPinBeforePropIsSeen;
    public ReactionSet.ReactionParts customTheftShockReaction;
    public ReactionSet.ReactionParts customTheftShockSittingReaction;

    [Header("Swapping Homes")]
    public List<PropHomeReference> swapIfClosers;
    public PropZone swapToMeZone;

    [Header("OLD Truck job stuff")]
    public int stateNumber;
    public PropGroup homeGroup;

    public bool hasSwapIfClosers {
        get {
            return swapIfClosers != null && swapIfClosers.Count > 0;
        }
    }

    [HideInInspector] public Prop parentProp;
    [HideInInspector] public Brain parentBrain;
    [HideInInspector] public Goose parentGoose;

    [Header("OLD Carrot stuff")]
    public int homeForHowMany = 1;
    public float distanceTolerance = -1f;

    [HideInInspector] public GoosePose disguiseGoosePose;
    public Goose disguisedGoose {
        get {
            if (disguiseGoosePose != null) {
                return disguiseGoosePose.currentOccupant;
            } else {
                return null;
            }
        }
    }

	public PropEvent onPutInHome;
	public PropEvent onUnpin;
	public PropHomeSounds propHomeSounds;

	public List<Folk> isOtherHomeForThesePeople;

	bool hasPrestarted;

	void Awake() {
		GameCollections.Instance.allOtherHomes.Add(this);

		// Get parent prop if we have one
		parentProp = GetComponentInParent<Prop>();
    }

	/// <summary>
	/// PreStart can be called by other code before Start. hasPrestarted stops Start from repeating
	/// it and from asking each brain to process this home again.
	/// </summary>
	public void PreStart() {
		// A disabled home skips all setup, yet hasPrestarted stays false, so Start will call this
		// again.
		if (!enabled) return;
		if (propReference == null) {
			propReference = new PropReference();
		}

        // Initialize put away job(s)
        if (alternativePutAwayJobs != null) {
            foreach (JobReference job in alternativePutAwayJobs) {
                job.Initialize();
            }
        }

        // Initialize prop reference
        propReference.Initialize();
        // A prop reference that belongs to no scene is a prefab. It is instantiated here so that
        // startHome and later use point to a live object.
        if (propReference.prop) { //instantiate if not in a scene
            if (propReference.prop.gameObject.scene.name == null) {
                propReference.prop = Object.Instantiate(propReference.prop);
            }
        }

		if (startHere) {
			//some props (besides the one which everything initializes from) actually don't start initializing in prestart because they get instantiated after - because of subfolders
			if (propReference.prop == null) {
				Debug.LogWarning(this + " can't have prop start here because there is no valid prop reference", this);
			} else {
				propReference.prop.startHome = this;
			}
		}

		// Set references to parentBrain/Goose/Prop
		parentBrain = GetComponentInParent<Brain>();
		parentGoose = GetComponentInParent<Goose>();

		hasPrestarted = true;
	}

	void Start() {
		if (hasPrestarted == false) { 
			PreStart();
			foreach (Brain brain in GameCollections.Instance.allBrains) {
				if (brain.knows != null) {
					brain.knows.ProcessHome(this);
				}
			}
		}

        // Create job if not defined
        if (putAwayWithJob == null) {
            putAwayWithJob = new JobReference();
        }

        // Initialize put away job
        putAwayWithJob.Initialize();

        // Put-away jobs are expected not to name a prop of their own unless they handle the item
        // through animation events.
        if (putAwayWithJob.job && !putAwayWithJob.job.handleItemWithAnimationEvents) {
            if(putAwayWithJob.job.propReference.directReference != null || !string.IsNullOrEmpty(putAwayWithJob.job.propReference.propName)) {
                Debug.LogWarning(this + " has a put away job: " + putAwayWithJob.job + " with an unwanted prop reference", putAwayWithJob.job);
            }
        }

		if(pickUpWithJob == null) {
			pickUpWithJob = new JobReference();
		}
		pickUpWithJob.Initialize();

		// Initialize sounds
		propHomeSounds.Initialize(this);

		// Create proper references to props in swapIfClosers
		if (hasSwapIfClosers) {
			foreach (PropHomeReference propHomeReference in swapIfClosers) {
				propHomeReference.Initialize();
			}
		}
    }

	public Vector3 HomePosOfHandle(BeakHandle handle) {
		if (handle == null) {
			Debug.LogWarning("handle is null");
		}
		// The handle's local offset is scaled by the prop's world scale, so the result matches a
		// prop of that size sitting in this home. A null handle is logged and then throws on the
		// next access.
		return transform.TransformPoint(Vector3.Scale(handle.positionLocalToProp, handle.prop.transform.lossyScale));
	}

	public Quaternion HomeRotationOfHandle(BeakHandle handle) {
		return transform.rotation * handle.rotationLocalToProp;
	}

    // All placements from pin and putdown
	public void PutInHome(Prop prop) {
		if (onPutInHome != null) {
			onPutInHome(prop);
		}
	}

	public void Unpin(Prop prop) {
		if (onUnpin != null) {
			onUnpin(prop);
		}
	}

    //////////////////////////////////////////////////////////
    ///////GIZMOS/////////////////////////////////////////////
    //////////////////////////////////////////////////////////

    void OnDrawGizmosSelected()	{
        Gizmos.color = new Color(0.9f, 0.2f, 0.6f, 1);
        Gizmos.DrawWireCube(transform.position, Vector3.one * 0.2f);
        Gizmos.DrawRay(transform.position, transform.forward * 0.2f);
        Gizmos.DrawWireSphere(transform.position, 0.1f);

        if (distanceTolerance > 0f) {
            Gizmos.DrawWireSphere(transform.position, distanceTolerance);
        }
    }
}

[System.Serializable]
public class PropHomeReference {
    [ManagedReferenceName]
    public string referenceName;
    public PropHome directReference;
    [HideInInspector] public PropHome propHome;

    public void Initialize() {
        if (directReference != null) {
            propHome = directReference;
        } else if (referenceName != null && referenceName.Length > 0) {
            propHome = GameCollections.GetRegisteredObject<PropHome>(referenceName);
        }
    }
}
