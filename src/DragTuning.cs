/*
 * Serializable drag tuning: a speed plus optional angle correction, with free-aim and
 * fully-corrected distances.
 */
using UnityEngine;

[System.Serializable]
public struct DragTuning
{
    public float speed;
    [Header("To prevent neck compression")]
    public bool allowCorrection;
    public float correctionAngle;
    public float freeAimDistance;
    public float fullyCorrectedDistance;
}
