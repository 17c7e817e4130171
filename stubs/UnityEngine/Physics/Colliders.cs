// Stand-in for the Unity engine's colliders (UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider, WheelCollider, PhysicMaterial): not the engine; shapes keep their values and give axis-aligned bounds and closest points.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's PhysicMaterial carries friction, bounciness and their combine modes, but this stub
    /// has no members, so a material assigned to sharedMaterial holds no values.
    /// </summary>
    public class PhysicMaterial : Object
    {
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }

        internal Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        // World axis-aligned box around the shape placed by the transform.
        public Bounds bounds
        {
            // This stub builds the box whether or not the collider is enabled, unlike Unity, which
            // gives an empty bounding box when the collider is disabled or its GameObject is
            // inactive.
            get { return ShapeBounds(transform.position, transform.rotation, transform.lossyScale); }
        }

        public Vector3 ClosestPoint(Vector3 position)
        {
            return ShapeClosestPoint(position, transform.position, transform.rotation, transform.lossyScale);
        }

        internal virtual Bounds ShapeBounds(Vector3 pos, Quaternion rot, Vector3 scale)
        {
            return new Bounds(pos, Vector3.zero);
        }

        internal virtual Vector3 ShapeClosestPoint(Vector3 point, Vector3 pos, Quaternion rot, Vector3 scale)
        {
            return ClampToBounds(point, ShapeBounds(pos, rot, scale));
        }

        internal static Vector3 ClampToBounds(Vector3 point, Bounds b)
        {
            Vector3 min = b.min;
            Vector3 max = b.max;
            return new Vector3(Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y), Mathf.Clamp(point.z, min.z, max.z));
        }

        internal static float MaxAbs(float a, float b)
        {
            return Mathf.Max(Mathf.Abs(a), Mathf.Abs(b));
        }

        internal static Vector3 ClosestOnSphere(Vector3 point, Vector3 center, float radius)
        {
            Vector3 offset = point - center;
            if (offset.magnitude <= radius)
            {
                return point;
            }
            return center + offset.normalized * radius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds ShapeBounds(Vector3 pos, Quaternion rot, Vector3 scale)
        {
            Vector3 half = size * 0.5f;
            Bounds b = new Bounds(pos + rot * Vector3.Scale(center, scale), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                b.Encapsulate(pos + rot * Vector3.Scale(corner, scale));
            }
            return b;
        }

        internal override Vector3 ShapeClosestPoint(Vector3 point, Vector3 pos, Quaternion rot, Vector3 scale)
        {
            Vector3 local = Quaternion.Inverse(rot) * (point - pos);
            Vector3 min = Vector3.Scale(center - size * 0.5f, scale);
            Vector3 max = Vector3.Scale(center + size * 0.5f, scale);
            Vector3 lo = Vector3.Min(min, max);
            Vector3 hi = Vector3.Max(min, max);
            Vector3 clamped = new Vector3(Mathf.Clamp(local.x, lo.x, hi.x), Mathf.Clamp(local.y, lo.y, hi.y), Mathf.Clamp(local.z, lo.z, hi.z));
            return pos + rot * clamped;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        float WorldRadius(Vector3 scale)
        {
            return radius * MaxAbs(MaxAbs(scale.x, scale.y), scale.z);
        }

        internal override Bounds ShapeBounds(Vector3 pos, Quaternion rot, Vector3 scale)
        {
            float r = WorldRadius(scale);
            return new Bounds(pos + rot * Vector3.Scale(center, scale), Vector3.one * (2f * r));
        }

        internal override Vector3 ShapeClosestPoint(Vector3 point, Vector3 pos, Quaternion rot, Vector3 scale)
        {
            return ClosestOnSphere(point, pos + rot * Vector3.Scale(center, scale), WorldRadius(scale));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        // World radius and the two end points of the capsule's inner segment.
        void Shape(Vector3 pos, Quaternion rot, Vector3 scale, out float r, out Vector3 a, out Vector3 b)
        {
            Vector3 axis;
            float along;
            if (direction == 0)
            {
                axis = Vector3.right;
                along = Mathf.Abs(scale.x);
                r = radius * MaxAbs(scale.y, scale.z);
            }
            else if (direction == 1)
            {
                axis = Vector3.up;
                along = Mathf.Abs(scale.y);
                r = radius * MaxAbs(scale.x, scale.z);
            }
            else
            {
                axis = Vector3.forward;
                along = Mathf.Abs(scale.z);
                r = radius * MaxAbs(scale.x, scale.y);
            }
            float half = Mathf.Max(0f, height * along * 0.5f - r);
            Vector3 c = pos + rot * Vector3.Scale(center, scale);
            Vector3 worldAxis = rot * axis;
            a = c - worldAxis * half;
            b = c + worldAxis * half;
        }

        internal override Bounds ShapeBounds(Vector3 pos, Quaternion rot, Vector3 scale)
        {
            Shape(pos, rot, scale, out float r, out Vector3 a, out Vector3 b);
            Bounds result = new Bounds(a, Vector3.one * (2f * r));
            result.Encapsulate(new Bounds(b, Vector3.one * (2f * r)));
            return result;
        }

        internal override Vector3 ShapeClosestPoint(Vector3 point, Vector3 pos, Quaternion rot, Vector3 scale)
        {
            Shape(pos, rot, scale, out float r, out Vector3 a, out Vector3 b);
            Vector3 ab = b - a;
            float t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(point - a, ab) / ab.sqrMagnitude) : 0f;
            return ClosestOnSphere(point, a + ab * t, r);
        }
    }

    /// <summary>
    /// Unity's WheelCollider has a radius, suspension, torque and friction settings, but this stub
    /// has none and keeps the base shape: its bounds have zero size at the transform position, and
    /// ClosestPoint clamps every point to that single position.
    /// </summary>
    public class WheelCollider : Collider
    {
    }
}
