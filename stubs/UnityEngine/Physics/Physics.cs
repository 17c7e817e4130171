// Stand-in for the Unity engine's physics queries and step (UnityEngine.Physics, RaycastHit, Collision, QueryTriggerInteraction): not the engine; casts hit nothing, a step moves bodies by their velocity under gravity, lets joints hold their limits, pushes dynamic bodies out of static colliders (bounds only) and reports contacts and trigger overlaps.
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

    // What a behaviour is told of a contact: the other side's collider and body, and the other's
    // velocity less its own.
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }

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
        internal static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        // Pairs of colliders (lower instance id first) whose bounds overlapped at the last step,
        // at least one of them a trigger.
        static List<Collider[]> overlapping = new List<Collider[]>();

        // Pairs of a dynamic body's collider and a static collider that touched at the last step.
        static List<Collider[]> touching = new List<Collider[]>();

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

        // How near a collider's bounds come to a static collider's to touch it, and how deep they may
        // sink into it before being pushed out.
        const float contactOffset = 0.001f;

        // One fixed step: forces, gravity and drag change the bodies' velocities, bodies touching a
        // static collider lose their velocity into it, every non-kinematic body moves by its
        // velocity, joints pull their bodies back within their limits, bodies sunk into a static
        // collider are pushed out, then contacts and trigger overlaps that began or ended are
        // reported.
        public static void Simulate(float step)
        {
            List<Rigidbody> bodies = Object.FindAllLive<Rigidbody>();
            foreach (Rigidbody body in bodies)
            {
                body.Accelerate(step);
            }
            List<Collider> moving = new List<Collider>();
            List<Collider> statics = new List<Collider>();
            foreach (Collider c in Object.FindAllLive<Collider>())
            {
                if (!Usable(c) || c.isTrigger)
                {
                    continue;
                }
                Rigidbody body = c.attachedRigidbody;
                if (body == null)
                {
                    statics.Add(c);
                }
                else if (!body.isKinematic)
                {
                    moving.Add(c);
                }
            }
            List<Collider[]> now = new List<Collider[]>();
            List<Vector3> impacts = new List<Vector3>();
            Contacts(moving, statics, false, now, impacts);
            foreach (Rigidbody body in bodies)
            {
                body.Move(step);
            }
            Joint.Solve(step);
            Contacts(moving, statics, true, now, impacts);
            ReportContacts(now, impacts);
            UpdateTriggers();
        }

        // Each moving collider against each static one, by their bounds (the axis of least overlap
        // gives the surface): before the move, one within contactOffset touches it and its body
        // loses its velocity into the surface; after the move, one sunk deeper is pushed out with
        // its body, which loses that velocity too. Touching pairs are added to now, with the body's
        // velocity before the loss.
        static void Contacts(List<Collider> moving, List<Collider> statics, bool afterMove, List<Collider[]> now, List<Vector3> impacts)
        {
            foreach (Collider c in moving)
            {
                Rigidbody body = c.attachedRigidbody;
                foreach (Collider s in statics)
                {
                    Vector3 normal;
                    float depth = LeastOverlap(c.bounds, s.bounds, out normal);
                    if (depth < (afterMove ? contactOffset : -contactOffset))
                    {
                        continue;
                    }
                    Vector3 velocity = body.velocity;
                    if (afterMove)
                    {
                        body.transform.position += normal * depth;
                    }
                    float into = Vector3.Dot(velocity, normal);
                    if (into < 0f)
                    {
                        body.velocity = velocity - normal * into;
                    }
                    if (IndexOf(now, c, s) < 0)
                    {
                        now.Add(new Collider[] { c, s });
                        impacts.Add(velocity);
                    }
                }
            }
        }

        // How far a has to move out of b along the world axis where that is least (negative when
        // they are apart by that much), and the direction of that move.
        static float LeastOverlap(Bounds a, Bounds b, out Vector3 normal)
        {
            Vector3 amin = a.min;
            Vector3 amax = a.max;
            Vector3 bmin = b.min;
            Vector3 bmax = b.max;
            float[] ups = { bmax.x - amin.x, bmax.y - amin.y, bmax.z - amin.z };
            float[] downs = { amax.x - bmin.x, amax.y - bmin.y, amax.z - bmin.z };
            Vector3[] axes = { Vector3.right, Vector3.up, Vector3.forward };
            float least = float.PositiveInfinity;
            normal = Vector3.up;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Min(ups[i], downs[i]) < -contactOffset)
                {
                    // Apart along this axis by more than touching.
                    normal = Vector3.zero;
                    return float.NegativeInfinity;
                }
                if (ups[i] < least)
                {
                    least = ups[i];
                    normal = axes[i];
                }
                if (downs[i] < least)
                {
                    least = downs[i];
                    normal = -axes[i];
                }
            }
            return least;
        }

        // Contacts that began or ended since the last step; as with triggers, a pair whose collider
        // was destroyed, disabled or deactivated is dropped without a message.
        static void ReportContacts(List<Collider[]> now, List<Vector3> impacts)
        {
            List<Collider[]> before = touching;
            touching = now;
            foreach (Collider[] pair in before)
            {
                if (IndexOf(now, pair[0], pair[1]) < 0 && Usable(pair[0]) && Usable(pair[1]))
                {
                    Rigidbody body = pair[0].attachedRigidbody;
                    SendCollision("OnCollisionExit", pair[0], pair[1], body != null ? body.velocity : Vector3.zero);
                }
            }
            for (int i = 0; i < now.Count; i++)
            {
                if (IndexOf(before, now[i][0], now[i][1]) < 0)
                {
                    SendCollision("OnCollisionEnter", now[i][0], now[i][1], impacts[i]);
                }
            }
        }

        // The moving collider's side is told of the static collider, the static side of the moving
        // collider and its body; velocity is the body's.
        static void SendCollision(string message, Collider own, Collider other, Vector3 velocity)
        {
            Rigidbody body = own.attachedRigidbody;
            SendTo(message, own, other, new Collision { collider = other, relativeVelocity = -velocity });
            SendTo(message, other, own, new Collision { collider = own, rigidbody = body, relativeVelocity = velocity });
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
                if (IndexOf(now, pair[0], pair[1]) < 0 && Usable(pair[0]) && Usable(pair[1]))
                {
                    Send("OnTriggerExit", pair[0], pair[1]);
                }
            }
            foreach (Collider[] pair in now)
            {
                if (IndexOf(before, pair[0], pair[1]) < 0)
                {
                    Send("OnTriggerEnter", pair[0], pair[1]);
                }
            }
        }

        static int IndexOf(List<Collider[]> pairs, Collider a, Collider b)
        {
            for (int i = 0; i < pairs.Count; i++)
            {
                if ((object)pairs[i][0] == (object)a && (object)pairs[i][1] == (object)b)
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

        // The message goes to the collider's object and to its rigid body's object, as the engine does,
        // with the other collider (a trigger's message) or the collision.
        static void SendTo(string message, Collider self, Collider other, Collision collision = null)
        {
            if (self == null || other == null)
            {
                return;
            }
            object argument = collision != null ? collision : (object)other;
            GameObject own = self.gameObject;
            Rigidbody body = self.attachedRigidbody;
            own.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != own && self != null && other != null)
            {
                body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
