/*
 * Runs the camera's rendered image through one material, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PostEffect : MonoBehaviour
{

    public Material PostProcessMat;

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        Graphics.Blit(src,dest,PostProcessMat);
    }
}
