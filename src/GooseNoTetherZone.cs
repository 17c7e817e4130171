/*
 * Registers itself in each goose's noTetherZones list while that goose is inside the required
 * GooseZone, and answers whether movement in a given direction should be limited. A zone limits
 * when camera split is required but the tether is not broken, or when its optional condition is
 * not met; otherwise a directional zone limits only directions more than 30 degrees off its
 * lateral forward. The static overload limits unless some zone in the list says otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(GooseZone))]
public class GooseNoTetherZone : MonoBehaviour
{
    [HideInInspector]
    public GooseZone gooseZone;
    public bool hasDirection;
    public SwitchConditionGooseIsInZone conditionGooseIsInZone;
    public bool activeWithoutCameraSplit;

    /// <summary>
    /// The condition is queried with null; with no condition assigned the zone is never blocked.
    /// </summary>
    public bool isBlockedByCondition { get {
        if (conditionGooseIsInZone == null) { return false; }
        return !conditionGooseIsInZone.IsConditionMet(null);
    } }

    public void Awake() {
        gooseZone = GetComponent<GooseZone>();
        gooseZone.AddEnterListener(OnAdd);
        gooseZone.AddExitListener(OnRemove);
    }
    void OnAdd(Goose goose) {
        goose.noTetherZones.Add(this);
    }
    void OnRemove(Goose goose) {
        goose.noTetherZones.Remove(this);
    }

    public void OnDrawGizmosSelected() {
        if (hasDirection) {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, 0.1f);
            Gizmos.DrawLine(transform.position, transform.position + Lateral.LateralVector(transform.forward));
        }
    }

    /// <summary>
    /// Example: with hasDirection set, a direction 45 degrees off forward on the lateral plane
    /// gives 45 &gt; 30 and returns true, while 20 degrees returns false.
    /// </summary>
    public bool ShouldLimit(Vector3 direction) {
        float noTetherLimitAngle = 30.0f;
        if (!activeWithoutCameraSplit && !GameManager.instance.cameraManager.hasBrokenTether) {
            return true;
        }
        if (isBlockedByCondition) {
            return true;
        }
        if (!hasDirection) {
            return false;
        }
        float angle = Vector3.Angle(Lateral.LateralVector(direction), Lateral.LateralVector(transform.forward));
        return angle > noTetherLimitAngle;
    }
    /// <summary>
    /// An empty list returns true, since no zone vetoes the limit.
    /// </summary>
    public static bool ShouldLimit(List<GooseNoTetherZone> zones, Vector3 direction) {
        foreach(var zone in zones) {
            if (!zone.ShouldLimit(direction)) {
                return false;
            }
        }
        return true;
    }
}
