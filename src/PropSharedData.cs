/*
 * Shared prop sound settings kept in an asset. It holds the collision layer masks and the
 * goose-hit velocity scalar that PropSounds reads, switches for secondary impacts and impact
 * logging, per-surface layered impact events, and a pair of materials.
 */
using UnityEngine;
using Random = UnityEngine.Random;

[CreateAssetMenu(fileName = "PropSharedData", menuName = "GooseData/PropSharedData", order = 1)]
public class PropSharedData : ScriptableObject
{
    public LayerMask propPropCollisionSoundMask;

    public LayerMask propGooseCollisionSoundMask;
    public float propGooseCollisionSoundVelocityScalar;

    // When true, props that stayed on the ground after their first impact will now emit a sound for seconary impacts
    public bool allowSecondaryCollisionSounds = false;
    
    public SpecialImpactSoundLayer[] specialImpactSoundLayers;

    public SecondaryImpactLimits secondaryImpactLimits;

    [Header("material swaps")]
    public Material sourceMaterial;
    public Material destinationMaterial;

    [Header("debug")]
    public bool logAllImpactSounds = false;

    public bool TryGetImpactSoundLayer(FootstepSurface surface, out string eventName)
    {
        eventName = null;

        // Returns the first entry whose surface matches, so any later duplicates are ignored. With
        // no match, eventName stays null and false is returned.
        foreach (var layer in specialImpactSoundLayers)
        {
            if (layer.surface == surface)
            {
                eventName = layer.eventName;
                return true;
            }
        }

        return false;
    }
}
