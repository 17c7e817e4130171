using UnityEngine;

/// <summary>
/// A point the goose may idly look at; notThisGoose and the priority relative to humans are read
/// elsewhere.
/// </summary>
public class GooseIdleLookTarget : MonoBehaviour
{
    public Goose notThisGoose;
    public enum GooseIdleLookTargetPriorty
    {
        AboveHuman,
        BelowHuman,
    }

    public GooseIdleLookTargetPriorty priority;

    public float watchDistance = 1.5f;


    //draw gizmos of the radius, so we can place these items in the editor
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(transform.position, 0.05f);
        Gizmos.DrawWireSphere(transform.position, watchDistance);
    }

    private void Awake()
    {
        // Registered in Awake so the target is listed before any Start runs.
        GameCollections.Instance.allGooseIdleLookTargets.Add(this);
    }

}
