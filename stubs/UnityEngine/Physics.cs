// A stand-in for the Unity engine, not Unity: plain physics for the scripts in src/. Rays meet box
// colliders; a rigidbody adds up forces, drag and what its wheels do. No gravity, no collisions,
// no suspension travel and no slip model.
using System;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public struct WheelHit { }

    public struct WheelFrictionCurve
    {
        public float extremumSlip;
        public float extremumValue;
        public float asymptoteSlip;
        public float asymptoteValue;
        public float stiffness;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) => Raycast(origin, direction, out hitInfo, Mathf.Infinity);

        /// <summary>
        /// The nearest box collider of an active object within maxDistance. A ray that starts
        /// inside a box does not hit that box.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 heading = direction.normalized;
            bool found = false;
            foreach (BoxCollider box in Host.Active<BoxCollider>())
            {
                float? distance = box.Entry(origin, heading);
                if (distance <= maxDistance)
                {
                    maxDistance = distance.Value;
                    hitInfo = new RaycastHit { point = origin + heading * maxDistance, collider = box };
                    found = true;
                }
            }
            return found;
        }
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>
        /// How far along the ray it enters this box (its position, rotation and localScale times
        /// size), or null when it misses or starts inside.
        /// </summary>
        internal float? Entry(Vector3 origin, Vector3 heading)
        {
            Quaternion toLocal = transform.rotation.Inverse();
            Vector3 start = toLocal.Rotate(origin - transform.position);
            Vector3 along = toLocal.Rotate(heading);
            Vector3 scale = transform.localScale;
            var half = new Vector3(size.x * scale.x / 2, size.y * scale.y / 2, size.z * scale.z / 2);
            if (Math.Abs(start.x) <= half.x && Math.Abs(start.y) <= half.y && Math.Abs(start.z) <= half.z) return null;
            float near = 0, far = float.PositiveInfinity;
            if (!Slab(start.x, along.x, half.x, ref near, ref far) || !Slab(start.y, along.y, half.y, ref near, ref far) || !Slab(start.z, along.z, half.z, ref near, ref far)) return null;
            return near;
        }

        static bool Slab(float start, float along, float half, ref float near, ref float far)
        {
            if (Math.Abs(along) < 1e-9f) return Math.Abs(start) <= half;
            float enter = (-half - start) / along, leave = (half - start) / along;
            if (enter > leave) (enter, leave) = (leave, enter);
            near = Math.Max(near, enter);
            far = Math.Min(far, leave);
            return near <= far;
        }
    }

    /// <summary>
    /// A wheel on a child of its car. Unity's default radius, suspension distance and friction
    /// curves; the curves are kept for the scripts and do not act.
    /// </summary>
    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
        public float suspensionDistance = 0.3f;
        public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { extremumSlip = 0.4f, extremumValue = 1, asymptoteSlip = 0.8f, asymptoteValue = 0.5f, stiffness = 1 };
        public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { extremumSlip = 0.2f, extremumValue = 1, asymptoteSlip = 0.5f, asymptoteValue = 0.75f, stiffness = 1 };
        public float motorTorque;
        public float brakeTorque;
        public float steerAngle;

        /// <summary>
        /// True when a ray straight down from the wheel meets a collider within radius plus
        /// suspensionDistance.
        /// </summary>
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = default;
            return Physics.Raycast(transform.position, -transform.up, out _, radius + suspensionDistance);
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public float drag;
        public Vector3 velocity;
        Vector3 force;

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        public void AddForce(Vector3 force) => this.force += force;

        /// <summary>
        /// The force alone: bodies do not spin here.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position) => this.force += force;

        public void MoveRotation(Quaternion rot) => rotation = rot;

        /// <summary>
        /// One physics step. Grounded wheels push along their heading (motorTorque / radius) and
        /// brake against the velocity (brakeTorque / radius, never reversing it). The body turns
        /// about its up axis by the mean steerAngle of its grounded steered wheels times the
        /// distance it travels forward, over the distance between its front and rear wheels.
        /// </summary>
        internal void Step(float dt)
        {
            float braking = 0, steering = 0, front = float.MinValue, rear = float.MaxValue;
            int steered = 0;
            foreach (WheelCollider wheel in Host.Active<WheelCollider>())
            {
                if (!IsAbove(wheel.transform)) continue;
                float along = rotation.Inverse().Rotate(wheel.transform.position - transform.position).z;
                front = Math.Max(front, along);
                rear = Math.Min(rear, along);
                if (!wheel.GetGroundHit(out _)) continue;
                force += Quaternion.AngleAxis(wheel.steerAngle, transform.up).Rotate(transform.forward) * (wheel.motorTorque / wheel.radius);
                braking += wheel.brakeTorque / wheel.radius;
                if (wheel.steerAngle != 0)
                {
                    steering += wheel.steerAngle;
                    steered++;
                }
            }
            velocity += force * (dt / mass);
            force = Vector3.zero;
            float slowing = braking / mass * dt;
            velocity = velocity.magnitude <= slowing ? Vector3.zero : velocity - velocity.normalized * slowing;
            velocity = velocity * Math.Max(0, 1 - drag * dt);
            if (steered > 0 && front > rear)
            {
                Quaternion turn = Quaternion.AngleAxis(steering / steered * Vector3.Dot(velocity, transform.forward) * dt / (front - rear), transform.up);
                rotation = turn * rotation;
                velocity = turn.Rotate(velocity);
            }
            transform.position += velocity * dt;
        }

        bool IsAbove(Transform child)
        {
            for (Transform t = child.parent; t != null; t = t.parent)
                if (t == transform) return true;
            return false;
        }
    }
}
