/*
 * Marks one point for its area: on Start it registers with AmbienceManager, and when it is
 * selected it draws magenta spheres of radius 0.1 and 1.
 */
using UnityEngine;

using FMODUnity;

//sample point for an ambience area
public class AmbienceSample : MonoBehaviour
{

    public GoalListArea area;

    void Start()
    {
        AmbienceManager.AddSample(this);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(transform.position, 0.1f);
        Gizmos.DrawWireSphere(transform.position, 1f);
    }
}
