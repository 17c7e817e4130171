/*
 * Each frame, in edit mode as well as play mode, this scales the object from defaultScale. The
 * scale follows how far the parent RectTransform's aspect ratio is from 16:9.
 */
using UnityEngine;

/// <summary>
/// Sizes the quad to be within the camera
/// </summary>
[ExecuteInEditMode]
public class MainMenuQuadResizer : MonoBehaviour
{
    /// <summary>
    /// The default size of the quad
    /// </summary>
    public Vector3 defaultScale;

    /// <summary>
    /// Returns one on both axes at 16:9. A wider rect stretches x: 21:9 gives 2.333 / 1.778 ≈ 1.31.
    /// A narrower rect stretches y: 4:3 gives 1.778 / 1.333 ≈ 1.33.
    /// </summary>
    public static Vector3 GetScale(RectTransform rectTransform)
    {
        Rect rect = rectTransform.rect;

        float aspectRatio = rect.width / rect.height;
        float referenceAspectRatio = 16f / 9f;

        Vector3 Scaler = Vector3.one;

        if (aspectRatio > referenceAspectRatio)
        {
            Scaler.x = aspectRatio / referenceAspectRatio;
        }
        if (aspectRatio < referenceAspectRatio)
        {
            Scaler.y = referenceAspectRatio / aspectRatio;
        }

        return Scaler;
    }

    private void Update()
    {
        // The parent must have a RectTransform. The z of defaultScale is kept unchanged.
        Vector3 Scaler = GetScale(transform.parent.GetComponent<RectTransform>());

        Vector3 originalScale = defaultScale;

        originalScale.x *= Scaler.x;
        originalScale.y *= Scaler.y;

        transform.localScale = originalScale;
    }
}
