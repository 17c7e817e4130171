using UnityEngine;

/// <summary>
/// Swaps the material named in PropSharedData's material swaps for its replacement on every
/// renderer of a prop. Prop.Awake calls it for each prop.
/// </summary>
public static class PropMaterialReplacer
{
    public static void Replace(Prop prop)
    {
        PropSharedData sharedData = GameManager.instance.propSharedData;
        if (sharedData == null || sharedData.sourceMaterial == null) {
            return;
        }
        foreach (Renderer renderer in prop.GetComponentsInChildren<Renderer>(true)) {
            // The shared materials are compared, since reading materials would make copies that
            // never equal the source.
            Material[] materials = renderer.sharedMaterials;
            bool replaced = false;
            for (int i = 0; i < materials.Length; i++) {
                if (materials[i] == sharedData.sourceMaterial) {
                    materials[i] = sharedData.destinationMaterial;
                    replaced = true;
                }
            }
            if (replaced) {
                renderer.sharedMaterials = materials;
            }
        }
    }
}
