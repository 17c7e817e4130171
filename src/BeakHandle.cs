using UnityEngine;

/// <summary>
/// A place on a prop that a goose's beak or a person's hand grabs. It sits under the rigidbody it
/// moves with, below its prop, which gathers its handles in Awake.
/// </summary>
public class BeakHandle : MonoBehaviour
{
	[HideInInspector] public Prop prop; //the prop this handle belongs to; Prop.Start sets it for handles on sibling bodies
	[HideInInspector] public Rigidbody rb; //the body this handle moves with
	[HideInInspector] public Goose isBeingDraggedBy; //set and cleared by the goose's Dragger

	[Header("Who can use it")]
	public bool notForGoose;
	public bool notForHuman;
	public bool dontUseInPropJobs;
	public bool canBeDragShared;
	public BeakHandle treatAsOtherHandle; //a holder grabbing this handle grabs that one instead

	[Header("Sounds")]
	public bool forceNormalHonk;
	[FMODUnity.EventRef] public string specialGrabSound;
	[FMODUnity.EventRef] public string specialReleaseSound;

	/// <summary>
	/// The handle's offset from the prop in the prop's own axes, without the prop's scale, so
	/// PropHome and HandlePositionAtOtherLocation can scale it back for a prop placed elsewhere.
	/// </summary>
	public Vector3 positionLocalToProp {
		get { return prop.transform.InverseTransformPoint(transform.position); }
	}

	/// <summary>
	/// The handle's rotation relative to the prop: prop rotation * this gives the handle rotation.
	/// </summary>
	public Quaternion rotationLocalToProp {
		get { return Quaternion.Inverse(prop.transform.rotation) * transform.rotation; }
	}

	/// <summary>
	/// The job a person does while a goose pulls on this handle: the game's generic tug-of-war job.
	/// </summary>
	public Job implicitTugOfWarJob {
		get { return GameManager.instance.tugOfWarGenericJob.job; }
	}

	void Awake()
	{
		prop = GetComponentInParent<Prop>();
		rb = GetComponentInParent<Rigidbody>();
		// Registered in Awake, like props, so the goose's beak can find every handle from its first
		// LateUpdate.
		GameCollections.Instance.allBeakHandles.Add(this);
	}

	/// <summary>
	/// Handles stay registered when their prop vanishes, so an inactive handle is refused here. A
	/// home can keep the props pinned in it out of the beak's reach, and a goose can't grab what is
	/// pinned on itself.
	/// </summary>
	public bool isBeakableByGoose(Goose goose)
	{
		if (!isActiveAndEnabled) {
			return false;
		}
		PropHome pin = prop.isPinnedTo;
		if (pin != null && (pin.handlesNotBeakableWhenPinned || pin.parentGoose == goose)) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Where this handle would be if its prop stood at position with rotation, e.g. where a person
	/// believes the prop to be.
	/// </summary>
	public Vector3 HandlePositionAtOtherLocation(Vector3 position, Quaternion rotation)
	{
		return position + rotation * Vector3.Scale(positionLocalToProp, prop.transform.lossyScale);
	}
}
