// Stand-in for the Unity engine's rigid body (UnityEngine.Rigidbody, ForceMode, RigidbodyInterpolation): not the engine; in Physics.Simulate it takes its forces, gravity and drag, then moves by its velocity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2
    }

    public enum RigidbodyInterpolation
    {
        None = 0,
        Interpolate = 1
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool isKinematic { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public Vector3 centerOfMass { get; set; }

        // Forces given since the last step, applied by the next Physics.Simulate.
        Vector3 pendingAcceleration;
        Vector3 pendingVelocityChange;
        Vector3 pendingAngularAcceleration;
        Vector3 pendingAngularVelocityChange;

        public Vector3 position
        {
            get { return transform.position; }
            // Sets the transform at once in this stub, while Unity moves the body's transform only
            // after the next physics step.
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void ResetCenterOfMass()
        {
            // Sets a fixed zero here, while Unity recomputes the center from the body's colliders.
            centerOfMass = Vector3.zero;
        }

        public void MovePosition(Vector3 position)
        {
            // Moves the transform at once here, while Unity carries out the move during the next
            // physics step.
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: pendingAcceleration += force / mass; break;
                case ForceMode.Impulse: pendingVelocityChange += force / mass; break;
                default: pendingVelocityChange += force; break;
            }
        }

        // The body's inertia is taken as its mass about every axis.
        public void AddTorque(Vector3 torque)
        {
            AddTorque(torque, ForceMode.Force);
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: pendingAngularAcceleration += torque / mass; break;
                case ForceMode.Impulse: pendingAngularVelocityChange += torque / mass; break;
                default: pendingAngularVelocityChange += torque; break;
            }
        }

        public void AddRelativeTorque(Vector3 torque)
        {
            AddTorque(transform.rotation * torque, ForceMode.Force);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            AddTorque(transform.rotation * torque, mode);
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            AddForceAtPosition(force, position, ForceMode.Force);
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            AddForce(force, mode);
            Vector3 worldCenter = transform.TransformPoint(centerOfMass);
            AddTorque(Vector3.Cross(position - worldCenter, force), mode);
        }

        public bool IsSleeping()
        {
            return velocity.sqrMagnitude < 1e-8f && angularVelocity.sqrMagnitude < 1e-8f
                && pendingAcceleration == Vector3.zero && pendingVelocityChange == Vector3.zero
                && pendingAngularAcceleration == Vector3.zero && pendingAngularVelocityChange == Vector3.zero;
        }

        // Closest point on the world bounds of the colliders that belong to this body.
        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            bool any = false;
            Bounds all = new Bounds(transform.position, Vector3.zero);
            foreach (Collider c in GetComponentsInChildren<Collider>())
            {
                if (!c.enabled || c.attachedRigidbody != this)
                {
                    continue;
                }
                if (any)
                {
                    all.Encapsulate(c.bounds);
                }
                else
                {
                    all = c.bounds;
                    any = true;
                }
            }
            if (!any)
            {
                return position;
            }
            return Collider.ClampToBounds(position, all);
        }

        // A fixed step's first part: forces and gravity change the velocities, and drag takes
        // drag × step of them away.
        internal void Accelerate(float step)
        {
            if (!isKinematic)
            {
                velocity += pendingVelocityChange + pendingAcceleration * step;
                // Gravity is always applied in this stub, unlike Unity, which skips it while
                // useGravity is off.
                velocity += Physics.gravity * step;
                velocity *= Mathf.Clamp01(1f - drag * step);
                // No cap is put on the angular speed here, unlike Unity's maxAngularVelocity.
                angularVelocity += pendingAngularVelocityChange + pendingAngularAcceleration * step;
                angularVelocity *= Mathf.Clamp01(1f - angularDrag * step);
            }
            pendingAcceleration = Vector3.zero;
            pendingVelocityChange = Vector3.zero;
            pendingAngularAcceleration = Vector3.zero;
            pendingAngularVelocityChange = Vector3.zero;
        }

        // Its second part, after contacts took what they stop: the body moves by its velocities.
        internal void Move(float step)
        {
            if (isKinematic)
            {
                return;
            }
            transform.position += velocity * step;
            float radians = angularVelocity.magnitude * step;
            if (radians > 0f)
            {
                Quaternion turn = Quaternion.AngleAxis(radians * Mathf.Rad2Deg, angularVelocity.normalized);
                transform.rotation = turn * transform.rotation;
            }
        }
    }
}
