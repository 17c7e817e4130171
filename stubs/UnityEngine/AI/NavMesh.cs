// Stand-in for the Unity engine's navigation mesh queries (UnityEngine.AI.NavMesh, NavMeshPath, NavMeshHit, NavMeshQueryFilter, NavMeshPathStatus): not the engine; every point is on the mesh and every path is the straight line.
using System;
using UnityEngine;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public bool hit { get; set; }
    }

    public struct NavMeshQueryFilter
    {
        public int agentTypeID { get; set; }
        public int areaMask { get; set; }
    }

    public class NavMeshPath
    {
        internal Vector3[] corners = new Vector3[0];

        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;

        public int GetCornersNonAlloc(Vector3[] results)
        {
            int count = Math.Min(results.Length, corners.Length);
            Array.Copy(corners, results, count);
            return count;
        }

        internal void SetStraight(Vector3 start, Vector3 end)
        {
            corners = new Vector3[] { start, end };
            status = NavMeshPathStatus.PathComplete;
        }
    }

    public static class NavMesh
    {
        static readonly float[] areaCosts = NewAreaCosts();

        public static int pathfindingIterationsPerFrame { get; set; } = 100;

        internal static float[] NewAreaCosts()
        {
            float[] costs = new float[32];
            for (int i = 0; i < costs.Length; i++)
            {
                costs[i] = 1f;
            }
            return costs;
        }

        public static float GetAreaCost(int areaIndex)
        {
            return areaCosts[areaIndex];
        }

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // maxDistance and areaMask are ignored here, while Unity snaps to the nearest mesh
            // point within maxDistance and returns false when none is found.
            hit = default(NavMeshHit);
            hit.position = sourcePosition;
            hit.hit = true;
            return true;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, NavMeshQueryFilter filter, NavMeshPath path)
        {
            // The filter is ignored here.
            path.SetStraight(sourcePosition, targetPosition);
            return true;
        }
    }
}
