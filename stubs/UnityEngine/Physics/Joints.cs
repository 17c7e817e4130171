// Stand-in for the Unity engine's joints (UnityEngine.Joint, ConfigurableJoint, SoftJointLimit, SoftJointLimitSpring, JointDrive, ConfigurableJointMotion): not the engine; after bodies move on a physics step, a ConfigurableJoint pulls its anchors back within its linear limit (Locked axes to zero, Limited axes within linearLimit.limit, Free axes untouched) by moving one body and taking off its speed away from the limit, and reports the force that took; angular motions, springs, drives and collision settings are kept as plain state.
using System;

namespace UnityEngine
{
    public enum ConfigurableJointMotion
    {
        Locked = 0,
        Limited = 1,
        Free = 2
    }

    public struct SoftJointLimit
    {
        public float limit { get; set; }
    }

    public struct SoftJointLimitSpring
    {
        public float spring { get; set; }
        public float damper { get; set; }
    }

    public struct JointDrive
    {
        public float positionSpring { get; set; }
        public float positionDamper { get; set; }
        public float maximumForce { get; set; }
    }

    public class Joint : Component
    {
        Rigidbody connectedBodyValue;
        Vector3 anchorValue;
        bool autoConfigureValue = true;
        Vector3 force;
        bool broken;

        public Rigidbody connectedBody
        {
            get { return connectedBodyValue; }
            set { connectedBodyValue = value; AutoConfigure(); }
        }

        // A point in the joint's own transform.
        public Vector3 anchor
        {
            get { return anchorValue; }
            set { anchorValue = value; AutoConfigure(); }
        }

        // A point in the connected body's transform (a world point when there is no connected body).
        public Vector3 connectedAnchor { get; set; }

        // While on, the connected anchor is placed where the anchor is when the connected body or the
        // anchor is set, so the joint holds the bodies as they are.
        public bool autoConfigureConnectedAnchor
        {
            get { return autoConfigureValue; }
            set { autoConfigureValue = value; AutoConfigure(); }
        }

        public Vector3 axis { get; set; } = Vector3.right;
        public float breakForce { get; set; } = float.PositiveInfinity;
        public bool enableCollision { get; set; }

        // The force the joint exerted at the last physics step, pointing from the connected anchor
        // toward the anchor; zero while the anchors are within the limit.
        public Vector3 currentForce
        {
            get { return force; }
        }

        void AutoConfigure()
        {
            if (!autoConfigureValue || transform == null)
            {
                return;
            }
            Vector3 world = transform.TransformPoint(anchorValue);
            connectedAnchor = connectedBodyValue != null ? connectedBodyValue.transform.InverseTransformPoint(world) : world;
        }

        // The offset from the anchor to the connected anchor as this joint allows it; null when the
        // joint constrains no linear motion.
        internal virtual Vector3? Allowed(Vector3 offset)
        {
            return null;
        }

        // One physics step, after the bodies moved by their velocities.
        internal static void Solve(float step)
        {
            foreach (Joint joint in Object.FindAllLive<Joint>())
            {
                joint.SolveOne(step);
            }
        }

        void SolveOne(float step)
        {
            force = Vector3.zero;
            if (broken || destroyPending || connectedBodyValue == null || !connectedBodyValue.gameObject.activeInHierarchy || step <= 0f)
            {
                return;
            }
            Vector3 offset = connectedBodyValue.transform.TransformPoint(connectedAnchor) - transform.TransformPoint(anchorValue);
            Vector3? allowed = Allowed(offset);
            if (!allowed.HasValue)
            {
                return;
            }
            // How far the connected anchor has to move to be back within the limit.
            Vector3 correction = allowed.Value - offset;
            if (correction.sqrMagnitude < 1e-12f)
            {
                return;
            }

            // The connected body is pulled; when it cannot move, the joint's own body is, the other way.
            Rigidbody own = GetComponent<Rigidbody>();
            Rigidbody moved;
            Vector3 shift;
            if (!connectedBodyValue.isKinematic)
            {
                moved = connectedBodyValue;
                shift = correction;
            }
            else if (own != null && !own.isKinematic)
            {
                moved = own;
                shift = -correction;
            }
            else
            {
                return;
            }
            force = correction * (moved.mass / (step * step));

            if (force.magnitude > breakForce)
            {
                // The joint gives way instead of holding.
                broken = true;
                Destroy(this);
                gameObject.SendMessage("OnJointBreak", force.magnitude, SendMessageOptions.DontRequireReceiver);
                return;
            }

            moved.transform.position += shift;
            // Its speed away from the limit, against the other body, is taken off: it is kept within
            // reach and comes along with the other body, without being launched.
            Rigidbody other = moved == own ? connectedBodyValue : own;
            Vector3 back = shift.normalized;
            float away = Vector3.Dot(moved.velocity - (other != null ? other.velocity : Vector3.zero), back);
            if (away < 0f)
            {
                moved.velocity -= back * away;
            }
        }
    }

    public class ConfigurableJoint : Joint
    {
        public Vector3 secondaryAxis { get; set; } = Vector3.up;
        public ConfigurableJointMotion xMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion yMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion zMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularXMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularYMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularZMotion { get; set; } = ConfigurableJointMotion.Free;
        public SoftJointLimit linearLimit { get; set; }
        public SoftJointLimitSpring linearLimitSpring { get; set; }
        public JointDrive xDrive { get; set; }

        // The joint's x axis is axis, y is secondaryAxis made square to it, z is square to both, all
        // in the joint's transform. Locked parts of the offset go to zero; the Limited parts together
        // are kept within linearLimit.limit of the anchor.
        internal override Vector3? Allowed(Vector3 offset)
        {
            if (xMotion == ConfigurableJointMotion.Free && yMotion == ConfigurableJointMotion.Free && zMotion == ConfigurableJointMotion.Free)
            {
                return null;
            }
            Vector3 x = axis.sqrMagnitude > 0f ? axis.normalized : Vector3.right;
            Vector3 z = Vector3.Cross(x, secondaryAxis);
            if (z.sqrMagnitude < 1e-12f)
            {
                z = Vector3.Cross(x, Mathf.Abs(x.y) < 0.9f ? Vector3.up : Vector3.right);
            }
            z = z.normalized;
            Vector3 y = Vector3.Cross(z, x);
            Quaternion rotation = transform.rotation;
            Vector3[] axes = { rotation * x, rotation * y, rotation * z };
            ConfigurableJointMotion[] motions = { xMotion, yMotion, zMotion };

            Vector3 free = Vector3.zero;
            Vector3 limited = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                Vector3 part = axes[i] * Vector3.Dot(offset, axes[i]);
                if (motions[i] == ConfigurableJointMotion.Free)
                {
                    free += part;
                }
                else if (motions[i] == ConfigurableJointMotion.Limited)
                {
                    limited += part;
                }
            }
            float limit = Mathf.Max(0f, linearLimit.limit);
            if (limited.magnitude > limit)
            {
                limited = limited.normalized * limit;
            }
            return free + limited;
        }
    }
}
