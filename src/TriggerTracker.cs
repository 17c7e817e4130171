/*
 * Tracks which components overlap a trigger using two parallel lists: one entry per entering
 * collider, paired with the component found in that collider's parents. A component with three
 * colliders inside therefore appears three times. onAdd fires on its first entry and onRemove when
 * its last entry goes. The owner must forward its Unity trigger enter and exit events here. When T
 * is Goose, a drop on that goose's holder runs Clean, which prunes colliders that are gone or no
 * longer under the goose.
 */
using System.Collections.Generic;
using UnityEngine;


public class TriggerTracker<T> where T : Component
{
	public delegate void TriggerChange(T component);

	public List<T> components;
	public List<Collider> colliders;

	public TriggerChange onAdd;
	public TriggerChange onRemove;

	public TriggerTracker()
	{
		components = new List<T>();
		colliders = new List<Collider>();
	}

	public void Clean()
	{
		if (typeof(T) == typeof(Goose))
		{
			// Walks backward so that RemoveAt does not shift the indices still to be visited.
			for (int i = colliders.Count - 1; i >= 0; i--)
			{
				
				// A collider stops counting once it is destroyed or is no longer a child of its
				// paired component; removing both entries at i keeps the lists aligned.
				if (colliders[i] == null || !colliders[i].transform.IsChildOf(components[i].transform))
				{
					colliders.RemoveAt(i);
					T component = components[i];
					components.RemoveAt(i);
					// onRemove fires only when no other collider still ties this component to the
					// trigger.
					if (!components.Contains(component)) RemoveComponent(component);
				}
			}
		}
	}

	public void OnTriggerEnter(Collider col)
	{
		// GetComponentInParent lets a child collider count for the component that owns it;
		// colliders with no such component are ignored.
		T component = col.GetComponentInParent<T>();
		if (component != null)
		{
			// Duplicates are stored so that each collider has a matching entry, but only the first
			// entry calls AddComponent.
			if (!components.Contains(component))
			{
				components.Add(component);
				AddComponent(component);
			}
			else
			{
				components.Add(component);
			}
			colliders.Add(col); //Adding the collider last keeps index in sync with components
		}

	}

	public void OnTriggerExit(Collider col)
	{
		// Colliders never recorded are ignored, so an exit without a matching enter changes
		// nothing.
		if (colliders.Contains(col))
		{
			int index = colliders.IndexOf(col);
			colliders.RemoveAt(index);
			T component = components[index];
			components.RemoveAt(index);
			// If a goose enters with colliders A and B, it is listed twice; A leaving removes one
			// entry without onRemove, and B leaving then fires it.
			if (!components.Contains(component)) RemoveComponent(component);
		}
	}

	void AddComponent(T component)
	{
		if (typeof(T) == typeof(Goose))
		{
			Goose goose = component as Goose;
			// This is paired with the unsubscribe in RemoveComponent, which runs when the goose's
			// last entry goes.
			goose.holder.onDrop += Clean;
		}
		if (onAdd != null) onAdd(component);
	}

	void RemoveComponent(T component)
	{
		if (typeof(T) == typeof(Goose))
		{
			Goose goose = component as Goose;
			goose.holder.onDrop -= Clean;
		}
		if (onRemove != null) onRemove(component);
	}

	/// <summary>
	/// Empties both lists directly, raising no onRemove callbacks and leaving goose onDrop
	/// subscriptions in place.
	/// </summary>
	public void Clear()
	{
		components.Clear();
		colliders.Clear();
	}
}
