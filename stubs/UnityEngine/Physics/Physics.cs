// Stand-in for the Unity engine's physics queries and step (UnityEngine.Physics, RaycastHit, Collision, QueryTriggerInteraction): not the engine; casts hit nothing, a step moves bodies by their velocity, lets joints hold their limits and reports trigger overlaps.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        Ignore = 1
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    // Made by whoever plays the engine's part (no collision solving here), so its values can be set.
    public class Collision
    {
        public Collider collider { get; set; }
        public Rigidbody rigidbody { get; set; }
        public Vector3 relativeVelocity { get; set; }

        public GameObject gameObject
        {
            get
            {
                if (rigidbody != null)
                {
                    return rigidbody.gameObject;
                }
                return collider != null ? collider.gameObject : null;
            }
        }
    }

    public static class Physics
    {
        public static bool reuseCollisionCallbacks { get; set; }

        // Pairs of colliders (lower instance id first) whose bounds overlapped at the last step,
        // at least one of them a trigger.
        static List<Collider[]> overlapping = new List<Collider[]>();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static Vector3 ClosestPoint(Vector3 point, Collider collider, Vector3 position, Quaternion rotation)
        {
            return collider.ShapeClosestPoint(point, position, rotation, collider.transform.lossyScale);
        }

        // One fixed step: every non-kinematic body moves by its velocity, joints pull their bodies back
        // within their limits, then trigger overlaps that began or ended are reported with
        // OnTriggerEnter / OnTriggerExit.
        public static void Simulate(float step)
        {
            foreach (Rigidbody body in Object.FindAllLive<Rigidbody>())
            {
                if (body != null)
                {
                    body.Step(step);
                }
            }
            Joint.Solve(step);
            UpdateTriggers();
        }

        static bool Usable(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        static void UpdateTriggers()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (Collider c in Object.FindAllLive<Collider>())
            {
                if (Usable(c))
                {
                    colliders.Add(c);
                }
            }
            int count = colliders.Count;
            Bounds[] bounds = new Bounds[count];
            Rigidbody[] bodies = new Rigidbody[count];
            for (int i = 0; i < count; i++)
            {
                bounds[i] = colliders[i].bounds;
                bodies[i] = colliders[i].attachedRigidbody;
            }

            List<Collider[]> now = new List<Collider[]>();
            for (int i = 0; i < count; i++)
            {
                for (int j = i + 1; j < count; j++)
                {
                    if (!colliders[i].isTrigger && !colliders[j].isTrigger)
                    {
                        continue;
                    }
                    // As in the engine, a pair needs a rigid body on one side, and the colliders of
                    // one body do not touch each other.
                    if (bodies[i] == null && bodies[j] == null)
                    {
                        continue;
                    }
                    if (bodies[i] != null && bodies[i] == bodies[j])
                    {
                        continue;
                    }
                    if (!Overlap(bounds[i], bounds[j]))
                    {
                        continue;
                    }
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    if (a.GetInstanceID() > b.GetInstanceID())
                    {
                        Collider t = a;
                        a = b;
                        b = t;
                    }
                    now.Add(new Collider[] { a, b });
                }
            }

            List<Collider[]> before = overlapping;
            overlapping = now;

            // A pair whose collider was destroyed, disabled or deactivated is dropped without a message.
            foreach (Collider[] pair in before)
            {
                if (IndexOf(now, pair) < 0 && Usable(pair[0]) && Usable(pair[1]))
                {
                    Send("OnTriggerExit", pair[0], pair[1]);
                }
            }
            foreach (Collider[] pair in now)
            {
                if (IndexOf(before, pair) < 0)
                {
                    Send("OnTriggerEnter", pair[0], pair[1]);
                }
            }
        }

        static int IndexOf(List<Collider[]> pairs, Collider[] pair)
        {
            for (int i = 0; i < pairs.Count; i++)
            {
                if ((object)pairs[i][0] == (object)pair[0] && (object)pairs[i][1] == (object)pair[1])
                {
                    return i;
                }
            }
            return -1;
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 amin = a.min;
            Vector3 amax = a.max;
            Vector3 bmin = b.min;
            Vector3 bmax = b.max;
            return amin.x <= bmax.x && amax.x >= bmin.x
                && amin.y <= bmax.y && amax.y >= bmin.y
                && amin.z <= bmax.z && amax.z >= bmin.z;
        }

        static void Send(string message, Collider a, Collider b)
        {
            SendTo(message, a, b);
            SendTo(message, b, a);
        }

        // The message goes to the collider's object and to its rigid body's object, as the engine does.
        static void SendTo(string message, Collider self, Collider other)
        {
            if (self == null || other == null)
            {
                return;
            }
            GameObject own = self.gameObject;
            Rigidbody body = self.attachedRigidbody;
            own.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != own && self != null && other != null)
            {
                body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
