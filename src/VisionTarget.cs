/*
 * Counts as visible only while active, enabled and not flagged hidden.
 */
using UnityEngine;
using FMODUnity;
using UnityEngine.AI;

public class VisionTarget : MonoBehaviour
{

    public bool isHidden;
    public bool isVisible { get { return this.isActiveAndEnabled && !isHidden; } }
    
}
