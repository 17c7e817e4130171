/*
 * Scene point that registers itself in the shared destination collection on Awake, with editor
 * gizmos showing its facing and its randomDistance radius.
 */
using UnityEngine;


public class Destination : MonoBehaviour {
	public static float randomDistance = 1.8f;
	public Folk owner;
	
	void Awake () {
		GameCollections.Instance.allDestinations.Add(this);
	}
	
	void OnDrawGizmosSelected () {
		Gizmos.color = new Color(0.9F, 0.9F, 0.6F, 1F);
		Gizmos.DrawWireCube(transform.position, Vector3.one* 0.5F );
		Gizmos.DrawRay(transform.position, transform.forward* 0.5F );
		Gizmos.DrawWireSphere(transform.position, 0.1f);
		Gizmos.DrawWireSphere(transform.position, randomDistance);
	}
}
