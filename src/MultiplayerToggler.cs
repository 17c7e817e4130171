/*
 * On enable, switches between the singleplayer and multiplayer variants: activates the matching
 * transform, deactivates the other one, and puts the matching material into the renderer's first
 * slot.
 */
using UnityEngine;


public class MultiplayerToggler : MonoBehaviour
{
    [Header("transforms")]
    public Transform onInSingleplayer;
    public Transform onInMultiplayer;
    [Header("Materials")]
    public Renderer myRenderer;
    public Material materialOnInSingleplayer;
    public Material materialOnInMultiplayer;

    public void OnEnable()
    {
        bool multiplayer = BaseMultiplayerManager.isMultiplayer;
        if (onInSingleplayer != null)
        {
            onInSingleplayer.gameObject.SetActive(!multiplayer);
        }
        if (onInMultiplayer != null)
        {
            onInMultiplayer.gameObject.SetActive(multiplayer);
        }
        if (myRenderer != null)
        {
            Material material = materialOnInSingleplayer;
            if (multiplayer)
            {
                material = materialOnInMultiplayer;
            }
            // Renderer.materials returns a copy, so the array is edited and assigned back, which
            // instantiates the renderer's materials.
            Material[] materials = myRenderer.materials;
            materials[0] = material;
            myRenderer.materials = materials;
        }
    }
}
