using UnityEngine;

/// <summary>
/// Note: This script is very similar to MainMenuQuadResizer.cs. Changes may need to be replicated.
/// </summary>
public class MenuSpacer : MonoBehaviour
{
    /// <summary>
    /// Unlike the quad version this starts at zero, so the axis that is not stretched comes out as
    /// 0, and at exactly 16:9 both axes are 0.
    /// </summary>
    public static Vector3 GetScale()
    {
        var referenceAspectRatio = 16f / 9f;
        var aspectRatio = GameManager.instance.mainCamera.aspect;

        var Scaler = Vector3.zero;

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

        // Because of that, a position is only multiplied by a nonzero factor on the stretched
        // axis; the other coordinate becomes 0.
        newPosition.x *= Scaler.x;
        newPosition.y *= Scaler.y;

        transform.localPosition = newPosition;
    }
}
