/*
 * Scene point that pulls the camera toward itself. It registers in CameraTargets' shared list
 * while enabled, and AddSecondaryTargets asks it for a blended point.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldCameraTarget : MonoBehaviour {

    public float includeDistance = 4;
    /// <summary>
    /// The default of -1 is below includeDistance, so there is no blend band and the range is just
    /// includeDistance.
    /// </summary>
    public float startBlendDistance = -1;

    public bool ShouldInclude(Vector3 position, out Vector3 blendedPositon) {
        Vector3 worldCenterPosition = transform.position;

        float overrideRange = this.startBlendDistance;
        // The effective range is the larger of the two distances.
        if (startBlendDistance < includeDistance) {
            overrideRange = includeDistance;
        }
        float distanceSquared = (position - worldCenterPosition).sqrMagnitude;

        if (distanceSquared > overrideRange * overrideRange) {
            blendedPositon = position;
            return false;
        }

        // Inside includeDistance the lerp amount is full. Beyond it, it eases out toward
        // startBlendDistance.
        float distance = Mathf.Sqrt(distanceSquared);

        // With includeDistance 4, startBlendDistance 8 and a distance of 6, the amount is 0.5, so
        // the point lands halfway to the target.
        float lerpAmmount = distance <= includeDistance ? 1f : Mathf.InverseLerp(startBlendDistance, includeDistance, distance);
        // The blend goes from the queried position toward this object, reaching it fully inside
        // includeDistance.
        blendedPositon = Vector3.Lerp(position, worldCenterPosition, lerpAmmount);
        return true;
    }

    private void OnDrawGizmosSelected() {
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(transform.position, 0.05f);
        Gizmos.DrawWireSphere(transform.position, includeDistance);
        // The outer sphere is drawn only when a blend band exists.
        if (startBlendDistance > includeDistance) {
            Gizmos.DrawWireSphere(transform.position, startBlendDistance);
        }
    }

    private void OnEnable() {
        CameraTargets.worldCameraTargets.Add(this);
    }

    private void OnDisable() {
        CameraTargets.worldCameraTargets.Remove(this);
    }
}
