using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A place the cheat teleport can send a goose to. GameCollections sorts the points by order, and
/// GooseTeleporter steps through them.
/// </summary>
public class TeleportPoint : MonoBehaviour
{
    public int order;

    void Awake()
    {
        GameCollections.Instance.allTeleportPoints.Add(this);
    }

    /// <summary>
    /// Moves the goose to the point step places on from currentPoint, wrapping at both ends, and
    /// gives back that point's index. With no points the goose stays and the index is unchanged.
    /// </summary>
    public static void Cycle(Goose goose, int currentPoint, out int newPoint, int step)
    {
        List<TeleportPoint> points = GameCollections.Instance.allTeleportPoints;
        newPoint = currentPoint;
        if (points.Count == 0) {
            return;
        }
        newPoint = ((currentPoint + step) % points.Count + points.Count) % points.Count;
        points[newPoint].TeleportHere(goose);
    }

    void TeleportHere(Goose goose)
    {
        // Whatever the goose has in its beak is let go first, so it isn't dragged along.
        goose.Drop();
        goose.transform.SetPositionAndRotation(transform.position, transform.rotation);
        goose.rb.velocity = Vector3.zero;
        goose.rb.angularVelocity = Vector3.zero;
    }
}
