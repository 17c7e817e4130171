/*
 * Callback for a thrown prop, giving its direction and launch effect.
 */
using UnityEngine;

public delegate void PropThrowEvent(Prop prop, Vector3 direction, PropLaunchEffect PropLaunchEffect);
