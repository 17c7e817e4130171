/*
 * Callback that receives the Unity Collision from a prop impact.
 */
using UnityEngine;

public delegate void PropImpactEvent(Collision col);
