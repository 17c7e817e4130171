using UnityEngine;

/// <summary>
/// Turns its object (a particle effect) to face pointAtThis every frame, e.g. the co-op strain
/// effect facing the other goose.
/// </summary>
public class ParticleAligner : MonoBehaviour
{
    public Transform pointAtThis;

    /// <summary>
    /// Runs in LateUpdate so it faces where the target ended up after this frame's movement.
    /// </summary>
    void LateUpdate()
    {
        if (pointAtThis == null) {
            return;
        }
        Vector3 toTarget = pointAtThis.position - transform.position;
        if (toTarget.sqrMagnitude > 0f) {
            transform.rotation = Quaternion.LookRotation(toTarget, Vector3.up);
        }
    }
}
