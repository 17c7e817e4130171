/*
 * Outline effect for a camera. Each frame a hidden helper camera redraws the view, minus the Water
 * layer, into a one-channel texture with a replacement shader. The outline material then turns
 * that texture into the screen image.
 */
using UnityEngine;

public class WaterEdges : MonoBehaviour {

    private Camera AttachedCamera;

    public Shader Post_Outline;
    public Shader DrawSimple;
    public Shader DrawSimpleWater;
    private Camera waterObjectsCam;
    private Camera firstPassCam;
    private Material Post_Mat;

    public RenderTexture tempRT;

    public Color outLineColor;

 



    void Start () {

        AttachedCamera = GetComponent<Camera>();

        waterObjectsCam = new GameObject().AddComponent<Camera>();
        waterObjectsCam.name = "Generated Water Objects Camera";
        waterObjectsCam.enabled = false;


        #region edges pass
        firstPassCam = new GameObject().AddComponent<Camera>();
        firstPassCam.name = "Generated First Pass Water Camera";
        firstPassCam.enabled = false;

        Post_Mat = new Material(Post_Outline);


        // Single 8-bit channel at screen size with no depth buffer; SetTexture resizes it when the
        // source size changes.
        tempRT = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.R8);
        tempRT.Create();
        #endregion


    }

    /// <summary>
    /// Recreates setThis only when its size differs from source, so a same-size frame costs
    /// nothing.
    /// </summary>
    void SetTexture(RenderTexture source, RenderTexture setThis)
    {
        if (setThis.width != source.width || setThis.height != source.height)
        {
            setThis.Release();
            setThis.width = source.width;
            setThis.height = source.height;
            setThis.Create();
        }
    }
    
    void OnRenderImage (RenderTexture source, RenderTexture destination)
    {
        SetTexture(source, tempRT);

        waterObjectsCam.CopyFrom(AttachedCamera);
        waterObjectsCam.targetTexture = tempRT;
        waterObjectsCam.clearFlags = CameraClearFlags.Nothing;

        firstPassCam.CopyFrom(AttachedCamera);
        firstPassCam.targetTexture = tempRT;
        // Clears to black each pass so only this frame's geometry shows in the mask.
        firstPassCam.clearFlags = CameraClearFlags.SolidColor;
        firstPassCam.backgroundColor = Color.black;
        // The mask keeps every layer except Water.
        firstPassCam.cullingMask = ~(1 << LayerMask.NameToLayer("Water"));
        waterObjectsCam.cullingMask = ~(1 << LayerMask.NameToLayer("Water"));
        // An empty tag makes every object draw with the replacement shader.
        firstPassCam.RenderWithShader(DrawSimpleWater, "");


        //render edged
        //Render image to post, using the tempRT as a texture input for the edge effect shader
        Graphics.Blit(tempRT, destination, Post_Mat);
    }

}
