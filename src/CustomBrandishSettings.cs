/*
 * Serializable brandish settings: an animation clip and whether it uses both hands.
 */
using UnityEngine;

[System.Serializable]
public struct CustomBrandishSettings {
	public AnimationClip animation;
	public bool twoHanded;
}
