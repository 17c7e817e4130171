// Stand-in for the Unity engine's navigation agents (UnityEngine.AI.NavMeshAgent, NavMeshObstacle, OffMeshLink, OffMeshLinkData): not the engine; an agent walks straight to its destination at its speed.
using System;
using UnityEngine;

namespace UnityEngine.AI
{
    public class OffMeshLink : Behaviour
    {
        public int area { get; set; }
    }

    public struct OffMeshLinkData
    {
        public bool valid { get; internal set; }
        public OffMeshLink offMeshLink { get; internal set; }
    }

    public class NavMeshObstacle : Behaviour
    {
        public bool carving { get; set; }
        public Vector3 center { get; set; }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;
        public float acceleration { get; set; } = 8f;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int avoidancePriority { get; set; } = 50;
        public int agentTypeID { get; set; }
        public int areaMask { get; set; } = -1;
        public bool autoTraverseOffMeshLink { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public Vector3 velocity { get; set; }
        public NavMeshPathStatus pathStatus { get; private set; } = NavMeshPathStatus.PathComplete;

        // Links are never met on a straight walk.
        public bool isOnOffMeshLink
        {
            get { return false; }
        }

        public OffMeshLinkData currentOffMeshLinkData
        {
            get { return default(OffMeshLinkData); }
        }

        public OffMeshLinkData nextOffMeshLinkData
        {
            get { return default(OffMeshLinkData); }
        }

        // The path is ready as soon as it is asked for.
        public bool pathPending
        {
            get { return false; }
        }

        bool hasPath;
        Vector3 destination;
        // Where the agent is; the transform follows it while updatePosition is on.
        Vector3 simulatedPosition;
        bool placed;
        readonly float[] areaCosts = NavMesh.NewAreaCosts();

        Vector3 CurrentPosition()
        {
            if (updatePosition || !placed)
            {
                simulatedPosition = transform.position;
                placed = true;
            }
            return simulatedPosition;
        }

        public float remainingDistance
        {
            get { return hasPath ? Vector3.Distance(CurrentPosition(), destination) : 0f; }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            destination = target;
            hasPath = true;
            pathStatus = NavMeshPathStatus.PathComplete;
            return true;
        }

        public void ResetPath()
        {
            hasPath = false;
            velocity = Vector3.zero;
        }

        public bool Warp(Vector3 newPosition)
        {
            simulatedPosition = newPosition;
            placed = true;
            transform.position = newPosition;
            velocity = Vector3.zero;
            // Always succeeds here; Unity's Warp returns false when the point is not on the
            // navigation mesh.
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.SetStraight(CurrentPosition(), targetPosition);
            return true;
        }

        public void SetAreaCost(int areaIndex, float areaCost)
        {
            // The cost is stored but never changes the straight walk, unlike Unity, where area
            // costs weigh which path is chosen.
            areaCosts[areaIndex] = areaCost;
        }

        // The straight path has no edges in the way.
        public bool Raycast(Vector3 targetPosition, out NavMeshHit hit)
        {
            hit = default(NavMeshHit);
            hit.position = targetPosition;
            hit.hit = false;
            return false;
        }

        // The point maxDistance along the path; true when the path ends before it.
        public bool SamplePathPosition(int areaMask, float maxDistance, out NavMeshHit hit)
        {
            Vector3 from = CurrentPosition();
            hit = default(NavMeshHit);
            if (!hasPath)
            {
                hit.position = from;
                return true;
            }
            Vector3 toEnd = destination - from;
            float length = toEnd.magnitude;
            if (length <= maxDistance)
            {
                hit.position = destination;
                return true;
            }
            hit.position = from + toEnd / length * maxDistance;
            return false;
        }

        internal override void EngineUpdate()
        {
            Vector3 from = CurrentPosition();
            if (!hasPath)
            {
                velocity = Vector3.zero;
                return;
            }
            float dt = Time.deltaTime;
            Vector3 toEnd = destination - from;
            float length = toEnd.magnitude;
            Vector3 to;
            // Full speed is reached at once, and acceleration, radius and avoidancePriority play
            // no part here, whereas Unity's agent speeds up by acceleration and steers around
            // other agents.
            if (length <= speed * dt || length < 1e-5f)
            {
                to = destination;
            }
            else
            {
                to = from + toEnd / length * (speed * dt);
            }
            velocity = dt > 0f ? (to - from) / dt : Vector3.zero;
            simulatedPosition = to;
            if (updatePosition)
            {
                transform.position = to;
            }
            Vector3 flat = new Vector3(toEnd.x, 0f, toEnd.z);
            if (updateRotation && length >= 1e-5f && flat.sqrMagnitude > 1e-8f)
            {
                // Turns to face the destination at once; Unity turns gradually at the agent's
                // angular speed.
                transform.rotation = Quaternion.LookRotation(flat);
            }
        }
    }
}
