using UnityEngine;

/// <summary>
/// Note: This script is very similar to MainMenuQuadResizer.cs. Changes may need to be replicated.
/// </summary>
public class MenuSpacer : MonoBehaviour
{
    /// <summary>
    /// Stretches x on a screen wider than 16:9 and y on a narrower one; the other axis stays 1.
    /// </summary>
    public static Vector3 GetScale()
    {
        var referenceAspectRatio = 16f / 9f;
        var aspectRatio = GameManager.instance.mainCamera.aspect;

        var Scaler = Vector3.one;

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

    private void Start()
    {
        var Scaler = GetScale();
        var newPosition = transform.localPosition;

        newPosition.x *= Scaler.x;
        newPosition.y *= Scaler.y;

        transform.localPosition = newPosition;
    }
}
