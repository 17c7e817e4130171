using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using FMODUnity;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Ideal))]
public class Prop : MonoBehaviour {
	[Header("Prop")]
	public Rigidbody[] holdSiblings;
	public PinType startingPinType;

	[Header("Human")]
    public Folk owner; //Note! This is set in inspector and sometimes changed at runtime by some props like presents
	public List<Folk> extraOwners; //a prop can have multiple extra owners. Old until becomes obsolete with presents
	public List<Folk> nonCleaningOwners;
	public float twoHandDistance;
	public PropGroup propGroup;
	public List<PropGroup> secondaryPropGroups;
	public CustomBrandishSettings customBrandishSettings;

	public ReactionSet customReactionSet;
	public bool isHonkSuspicious;
	public bool dontReactToTugOfWar;
	public bool tolerateGooseHolding;

	public SwitchReference[] annoyingSwitches;

	public bool neverUnobstacle;

	[Header("Goose")]
	public bool highlightFromCenter;
	public bool needsToBeDragged;
    public bool muteHonkParticles;

    [Header("Debug")]
	public bool useVerboseLogging;

	//Private vars
	[HideInInspector] public BeakHandle[] beakHandles; //this prop's beak handles

	//All rigidbodies, including the root's one
	[HideInInspector] public Rigidbody[] allRigidbodies;

	[HideInInspector] public HearAtDistance[] hearAtDistances;

	public PropNMOController propNMOController;

	[HideInInspector] public Rigidbody rb; //the root body for this prop
	[HideInInspector] public AnimationParticlePlayer animationParticlePlayer;
	[HideInInspector] public Holder heldBy; //the holder handling this prop. Never set manually; only accessible for debugging
	[HideInInspector] public PropHome isPinnedTo;
	[HideInInspector] public PropHome startHome; //the starting home for this prop, setable in the editor for easier assignment and for navigating the hierarchy for safe snapping later if there are sub props

	[HideInInspector] public Ideal ideal;

	private int playerLayer;

    [HideInInspector] public Vector3 localRenderCenter;

	//Settings

	//Wettability and effects
	[HideInInspector] public Wettable wettable;
	[HideInInspector] public Floaties floaties;

	public PropSounds propSounds;
	public PropDripper propDripper;

	public PropPhysics propPhysics;
	public PropEvents propEvents;
	public PropXray propXray;

	//local position cache
	[HideInInspector] public Vector3 cachedPositon;
	bool hasCachedVelocityValue;
	Vector3 cachedVelocityValue;
	/// <summary>
	/// The velocity is read from the rigidbody at most once per frame. Update clears the flag, so
	/// later reads in the same frame return the first value.
	/// </summary>
	[HideInInspector] public Vector3 cachedVelocity {
		get {
			if (!hasCachedVelocityValue) {
				cachedVelocityValue = rb.velocity;
				hasCachedVelocityValue = true;
			}
			return cachedVelocityValue;
		}
	}

	public float floatScalar = 1.0f;
	public float waveScalar = 1.0f;

	bool first = true;

	void Awake () {
		GameCollections.Instance.allProps.Add(this);

		// When no home is assigned, one is created at the spawn pose under the same parent. This
		// lets ResetPosition and the snap in Start always have a startHome to use.
		if (startHome == null) {
			// Create a start prop home
			GameObject startHomeObject = new GameObject();
			startHomeObject.transform.parent = transform.parent;
			startHome = startHomeObject.AddComponent<PropHome>();
			startHome.transform.SetPositionAndRotation(transform.position, transform.rotation);
			startHome.gameObject.name = gameObject.name + " starting home";
			// Copy start pin type to new start home
			startHome.pinType = startingPinType;
		}

        // Create floaties
        if (gameObject.GetComponent<Floaties>()) {
            Debug.LogWarning(gameObject + " already has floaties, this was not expected", this);
        }
        // Floaties and Wettable are always added here. A Floaties already on the object is only
        // warned about, so the prop ends up with two.
        floaties = gameObject.AddComponent<Floaties>();
        floaties.floatScalar = floatScalar;
        floaties.waveScalar = waveScalar;
        floaties.siblings = holdSiblings;

        // Create wettable
        wettable = gameObject.AddComponent<Wettable>();

        rb = GetComponent<Rigidbody>();
        ideal = GetComponentInParent<Ideal>();
        if (ideal == null) {
	        Debug.LogWarning("the prop " + gameObject + " has no ideal. is this an accident?");
        }
        animationParticlePlayer = GetComponent<AnimationParticlePlayer>();

		// Beaks
		beakHandles = GetComponentsInChildren<BeakHandle>();
        hearAtDistances = GetComponentsInChildren<HearAtDistance>(true);
		
		// PropDripper reads prop.wettable in its constructor, so it must be created after the
		// Wettable above.
		propNMOController = new PropNMOController(this);
        propDripper = new PropDripper(this);

        propPhysics = new PropPhysics(this);
        propEvents = new PropEvents(this);

		// Setup prop sounds
		propSounds.Initialize(this);

		// Send owner adoption event if needed
		if (owner != Folk.none) {
			Brain brain = GameCollections.GetFolk(owner);
			if (brain != null && brain.knows != null) {
				brain.knows.knowsManager.AdoptPropIfNeeded(this);
			}
		}

		// ensure that we're in the right layer. this needs to happen early for NMOPropController
        if (gameObject.layer != LayerMask.NameToLayer("Prop")) {
            Debug.LogWarning("warning: the prop - " + name + " - is on layer " + LayerMask.LayerToName(gameObject.layer) + " rather than the prop layer");
        }

        foreach (SwitchReference annoyingSwitch in annoyingSwitches) {
            annoyingSwitch.Initialize();
        }

        PropMaterialReplacer.Replace(this);
	}

	/// <summary>
	/// Start runs after every Awake. That lets a PropHome's PreStart set startHome on this prop
	/// before the snap at the end of this method.
	/// </summary>
	void Start () {
		cameraManager = GameManager.instance.cameraManager;
		playerLayer = LayerMask.NameToLayer("Player");

        //build bounding box
        Bounds bounds = new Bounds();
        // The first renderer's bounds seed the box. Encapsulating into a default Bounds would drag
        // the world origin into the box. With no renderers, the centre falls back to the transform
        // origin.
        bool seenRenderer = false;
        foreach (MeshRenderer mr in GetComponentsInChildren<MeshRenderer>()) {
            if (useVerboseLogging) Debug.Log(this + " has renderer " + mr);
            if (seenRenderer) {
                bounds.Encapsulate(mr.bounds);
            } else {
                bounds = mr.bounds;
                seenRenderer = true;
            }
        }
        if (!seenRenderer) { //base things on transform origin if no renderers found
            localRenderCenter = Vector3.zero;
        } else {
            localRenderCenter = transform.InverseTransformPoint(bounds.center);
        }

        propXray.Initialize(this);

        //ensure sibling bodies and their beak handles are referenced
        foreach (Rigidbody sibling in holdSiblings) {
            foreach (BeakHandle bh in sibling.GetComponentsInChildren<BeakHandle>()) {
                bh.prop = this;
                BeakHandle[] oldHandles = beakHandles;
                beakHandles = new BeakHandle[oldHandles.Length + 1];
                oldHandles.CopyTo(beakHandles, 0);
                beakHandles[beakHandles.Length - 1] = bh;
            }
        }

        //Sets up the array of all rigidbodies in the prop
        allRigidbodies = new Rigidbody[holdSiblings.Length + 1];
        allRigidbodies[0] = rb;
        holdSiblings.CopyTo(allRigidbodies, 1);

        //Boots the prop to its starting home
        SafelySnap(startHome);
	}

	public Vector3 GetRenderCenter() {
        return transform.TransformPoint(localRenderCenter);
	}

    public void ResetPosition() {
        transform.SetPositionAndRotation(startHome.transform.position, startHome.transform.rotation);
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
    }

	//Gets the best handle to grab with for a human
	public BeakHandle GetClosestHandleHuman(Vector3 pos, bool jobHandlesOnly = false) {
		float bestDist = float.PositiveInfinity;
		float currentDist;
		BeakHandle bestHandle = null;
		foreach (BeakHandle bh in beakHandles) {
			currentDist = (pos - bh.transform.position).sqrMagnitude;
			if (currentDist < bestDist) {
				if (bh.notForHuman == false) {
					if (jobHandlesOnly == false || bh.dontUseInPropJobs == false) {
						bestDist = currentDist;
						bestHandle = bh;
					}
				}
			}
		}
		return bestHandle;
	}

	public bool MatchesPropGroup(PropGroup propGroup) {
		if (this.propGroup == propGroup) {
			return true;
		}
		if (secondaryPropGroups.Contains(propGroup)) {
			return true;
		}
		return false;
	}

	//Called by holder, giving it the current handle of the prop
	public void PickUp(Holder thisHolder, BeakHandle handle) {
        // Let go of existing holder
        if (heldBy != null) {
			heldBy.Drop();
		}

		// Event
		propEvents.Grab(thisHolder);

		// Set held physics on this
		propPhysics.SetToPickedUp(thisHolder, handle.rb);

		// sound on pickup
		propSounds.TriggerSoundGrab(handle);

		heldBy = thisHolder;

		// Unpinning happens last, so the Grab event and the physics change still see the pin.
		Unpin();
	}

	void Unpin() {
		if (isPinnedTo != null) {
			isPinnedTo.Unpin(this);
			// The home is passed to the event before isPinnedTo is cleared.
			propEvents.OnUnpin(isPinnedTo);
			isPinnedTo = null;
		}
	}

	//Called just before this prop is to vanish due to something expected
	public void VanishExpected() {
		// Deactivate
		gameObject.SetActive(false);

		if (heldBy != null) {
			heldBy.Drop();
		}

		// Event
		propEvents.VanishExpected();
	}

	public void PutDown(Holder holder) {
		if (holder != null) {
			propSounds.TriggerSoundRelease(holder.heldHandle);
		} else {
			propSounds.TriggerSoundRelease(null);
		}

        propEvents.Drop(holder);

        propPhysics.SetToPutDown();

		if (holder != null && holder.brain) {
			propNMOController.AddCloseby(holder.brain);
		}

		heldBy = null;

		Unpin();
	}

	public void PutDown() {
		PutDown(null);
	}

	//use this rather than just setting the body's position for safe snapping
    //this method is used for initial placement and derives sibling transform data from the body's transform, so we want to avoid it for consistency)
	public void MoveBodiesTogether(Rigidbody primaryBody, Vector3 position) {
		MoveBodiesTogether(primaryBody, position, primaryBody.rotation);
	}

	/// <summary>
	/// Sibling bodies are temporarily parented to the primary body so they move and rotate with it
	/// rigidly. Afterwards each is restored to its saved parent by matching index. Only the primary
	/// body's velocities are zeroed.
	/// </summary>
	public void MoveBodiesTogether(Rigidbody primaryBody, Vector3 position, Quaternion rotation) {
        Transform[] parents = new Transform[allRigidbodies.Length];
        int i = 0;
        foreach (Rigidbody sibling in allRigidbodies) {
            if (sibling != primaryBody) {
                parents[i] = sibling.transform.parent;
                sibling.transform.parent = primaryBody.transform;
            }
            i++;
        }
        primaryBody.transform.position = position;
        primaryBody.transform.rotation = rotation;

		primaryBody.velocity = Vector3.zero;
		primaryBody.angularVelocity = Vector3.zero;

        i = 0;
        foreach (Rigidbody sibling in allRigidbodies) {
            if (sibling != primaryBody) {
                sibling.transform.parent = parents[i];
            }
			i++;
        }
	}

	public void SafelySnap(PropHome home) {
		MoveBodiesTogether(rb, home.transform.position, home.transform.rotation);

        // Only kinematic homes pin. The prop is reparented under the home and frozen there. Other
        // pin types just place the prop.
        if (home.pinType == PinType.Kinematic) {
			transform.parent = home.transform;
			rb.isKinematic = true;
            isPinnedTo = home;

			propEvents.OnPin(home);
			propPhysics.SetToPinned(home);
		}

		// Determine whether we should create an xray for this prop based on if it's in a prop hierarchy or not
		if (home.parentProp || home.parentBrain || home.parentGoose) {
			propXray.ClearStoredHome();
        } else {
			propXray.SetStoredHome(home.transform.position);
		}

		home.PutInHome(this);
	}

	private void OnCollisionEnter (Collision col) {
		propSounds.OnCollisionEnter(col);
        propEvents.Impact(col);
    }

	private void OnCollisionExit (Collision col) {
		propSounds.OnCollisionExit(col);
	}

    [HideInInspector] public bool isDistant;
    CameraManager cameraManager;

	/// <summary>
	/// Squared distance against 18 squared (324) avoids a square root. A prop 19 units from the
	/// camera centre counts as distant.
	/// </summary>
	void Update () {
		// update position cache for this frame
		cachedPositon = transform.position;
		hasCachedVelocityValue = false;

		// calculate is distant
		const float distanceToCameraConsideredDistant = 18.0f;
		float sqrDistanceToCamera = (cachedPositon - cameraManager.currentFrame.center).sqrMagnitude;
		isDistant = sqrDistanceToCamera > (distanceToCameraConsideredDistant * distanceToCameraConsideredDistant);

        propNMOController.Update();
        propSounds.Update();
        propXray.Update();

        // DEATH
        if (cachedPositon.y < -100.0f || cachedPositon.y > 100.0f) {
            ResetPosition();
        }
	}

	private void OnDestroy () {
		propSounds.OnDestroy();
	}
}
