/*
 * Lets a character or goose hold one prop through its beak handle. PickUp follows any handle
 * redirect, drops anything already held, and shocks any other brain holding or pinning the prop.
 * It then passes the prop to the nearest Grasper, which positions it. When held items should
 * collide, copies of the prop's box, sphere and capsule colliders are built under a grasper. Drop
 * undoes this, destroys the collider copies and fires onDrop. Start must run before any pickup,
 * because it fills graspers and picks the layer number.
 */
using System;
using UnityEngine;

public class Holder : MonoBehaviour
{
	public Action onDrop;

	[HideInInspector]
	public Grasper[] graspers;
	[HideInInspector]
	public BeakHandle heldHandle;
	GameObject colliderClone;

	BeakHandle currentHandle;

	public Brain brain;
	public Goose goose;
	public bool heldItemShouldCollide = true;
	static int propLayer = 15;
	static int heldItemLayer = 9;

	public PhysicMaterial physicMaterial;
	public bool hasCustomPhysicMaterial;

	[Header("debug")]
	public bool logVerbose;
	[HideInInspector]
	public int holderPropLayer;

	/// <summary>
	/// Derived from heldHandle, so nulling heldHandle is what makes holding null.
	/// </summary>
	public Prop holding
	{
		get
		{
			if(heldHandle == null)
				return null;
			return heldHandle.prop;
		}
	}

	void Start()
	{
		graspers = GetComponentsInChildren<Grasper>();
		brain = GetComponent<Brain>();
		goose = GetComponent<Goose>();
		// Geese get held-item layer 9 and other holders get prop layer 15.
		if(goose != null)
			holderPropLayer = heldItemLayer;
		else
			holderPropLayer = propLayer;
	}

	void Update()
	{
		if(heldHandle)
		{
			// Snaps the held prop again through the first grasper if its handle's local pose has
			// moved.
			graspers[0].RepositionIfNeeded(heldHandle);
			
		}
		if(heldHandle && !heldHandle.transform.IsChildOf(this.transform))
			Debug.LogWarning(this.gameObject.name + " has a holder that thinks it is still holding " + holding + " but it's isn't");
	}

	/// <summary>
	/// prop.PickUp runs before the grasper moves and parents the prop, and the collider copy goes
	/// under the grasper nearest the handle after that move.
	/// </summary>
	public void PickUpWithGrasper(Grasper grasper, BeakHandle beakHandle)
	{
		heldHandle = beakHandle;
		beakHandle.prop.PickUp(this, beakHandle);
		grasper.Position(beakHandle);
		if(heldItemShouldCollide)
			colliderClone = CloneColliders(beakHandle.rb.gameObject, ClosestGrasper(beakHandle.gameObject).gameObject);
	}

	public void PickUp(BeakHandle beakHandle)
	{
		// A handle may redirect to another handle, and the redirect is followed once.
		if(beakHandle.treatAsOtherHandle != null)
			beakHandle = beakHandle.treatAsOtherHandle;
		// Only one prop is held at a time, so anything held is dropped first, which fires onDrop.
		if(holding)
			Drop();
		// A different holder that has a brain reacts to the theft at once.
		if(beakHandle.prop.heldBy != null && beakHandle.prop.heldBy != this && beakHandle.prop.heldBy.brain)
		{
			beakHandle.prop.heldBy.brain.decides.GetTheftShocked(beakHandle.prop);
		}
		// A prop pinned to a brain whose holder isn't this one sets a delayed shock for when that
		// brain next sees the prop.
		if(beakHandle.prop.isPinnedTo != null && beakHandle.prop.isPinnedTo.parentBrain && beakHandle.prop.isPinnedTo.parentBrain.holder != this)
		{
			beakHandle.prop.isPinnedTo.parentBrain.decides.GetTheftShockedWhenNextSeen(beakHandle.prop);
		}
		PickUpWithGrasper(ClosestGrasper(beakHandle.gameObject), beakHandle);
	}

	/// <summary>
	/// Recursively mirrors the colliders of from and its hierarchy under to, copying the local pose
	/// and shape fields and setting layer 8. Returns the new object, or destroys it and returns
	/// null when the subtree has no collider.
	/// </summary>
	GameObject CloneColliders(GameObject from, GameObject to)
	{
		bool found = false;
		GameObject newParent = new GameObject();
		newParent.name = "Holdable Collider Clone";
		newParent.transform.parent = to.transform;
		newParent.transform.localPosition = from.transform.localPosition;
		newParent.transform.localScale = from.transform.localScale;
		newParent.transform.localRotation = from.transform.localRotation;
		newParent.layer = 8;

		foreach(BoxCollider collider in from.GetComponents<BoxCollider>())
		{
			BoxCollider newCollider = newParent.AddComponent<BoxCollider>();
			newCollider.center = collider.center;
			newCollider.size = collider.size;
			ApplyPhysicMaterial(newCollider);
			found = true;
		}
		foreach(SphereCollider collider in from.GetComponents<SphereCollider>())
		{
			SphereCollider newCollider = newParent.AddComponent<SphereCollider>();
			newCollider.center = collider.center;
			newCollider.radius = collider.radius;
			ApplyPhysicMaterial(newCollider);
			found = true;
		}
		foreach(CapsuleCollider collider in from.GetComponents<CapsuleCollider>())
		{
			CapsuleCollider newCollider = newParent.AddComponent<CapsuleCollider>();
			newCollider.center = collider.center;
			newCollider.height = collider.height;
			newCollider.radius = collider.radius;
			newCollider.direction = collider.direction;
			ApplyPhysicMaterial(newCollider);
			found = true;
		}
		foreach(Transform t in from.transform)
		{
			// Child subtrees without colliders are discarded by the recursive call, so only
			// branches that hold colliders remain.
			if(CloneColliders(t.gameObject, newParent))
				found = true;
		}

		if(found)
			return newParent;
		GameObject.Destroy(newParent);
		return null;
	}

	public void ApplyPhysicMaterial(Collider collider)
	{
		if(hasCustomPhysicMaterial)
		{
			collider.sharedMaterial = physicMaterial;
		}
	}

	/// <summary>
	/// Nearest grasper by squared distance; null when the graspers array is empty.
	/// </summary>
	Grasper ClosestGrasper(Vector3 pos)
	{
		float distClose = Mathf.Infinity;
		Grasper closestG = null;
		foreach(Grasper grasper in graspers)
		{
			float dist = (grasper.transform.position - pos).sqrMagnitude;
			if(dist < distClose)
			{
				distClose = dist;
				closestG = grasper;
			}
		}
		return closestG;
	}
	
	Grasper ClosestGrasper(GameObject item)
	{
		return ClosestGrasper(item.transform.position);
	}

	public void Drop()
	{
		if(holding)
		{
			if(logVerbose)
				Debug.Log(this + " is dropping: " + holding);
			holding.PutDown(this);
			heldHandle = null;
			if(heldItemShouldCollide && colliderClone != null)
			{
				// Unparented before Destroy so it leaves the hierarchy at once, since Destroy only
				// takes effect at the end of the frame.
				colliderClone.transform.parent = null;
				GameObject.Destroy(colliderClone);
			}
			// onDrop fires only when something was actually held.
			if(onDrop != null)
				onDrop();
		}
	}

}
