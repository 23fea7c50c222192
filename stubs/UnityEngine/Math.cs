// A stand-in for the Unity engine, not Unity: vectors, rotations and the maths helpers the scripts
// in src/ call, with Unity's conventions (left-handed, angles in degrees).
using System;

namespace UnityEngine
{
    /// <summary>
    /// This struct has no ToString override, so printing one gives the type name
    /// UnityEngine.Vector3, where Unity's Vector3 prints its components as (x, y, z).
    /// </summary>
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        /// <summary>
        /// A vector too short to have a direction normalizes to zero.
        /// </summary>
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        readonly float x;
        readonly float y;
        readonly float z;
        readonly float w;

        Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>
        /// Unity's order: z degrees about z, then x about x, then y about y.
        /// </summary>
        public static Quaternion Euler(Vector3 euler) => AngleAxis(euler.y, new Vector3(0, 1, 0)) * AngleAxis(euler.x, new Vector3(1, 0, 0)) * AngleAxis(euler.z, new Vector3(0, 0, 1));

        internal static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            double half = angle * Math.PI / 360;
            float s = (float)Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
        }

        internal Quaternion Inverse() => new Quaternion(-x, -y, -z, w);

        internal Vector3 Rotate(Vector3 v)
        {
            var axis = new Vector3(x, y, z);
            Vector3 t = Cross(axis, v) * 2;
            return v + t * w + Cross(axis, t);
        }

        static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    public struct Ray
    {
        readonly Vector3 origin;
        readonly Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);
        public const float Infinity = float.PositiveInfinity;

        /// <summary>
        /// t is clamped to 0..1.
        /// </summary>
        public static float Lerp(float a, float b, float t)
        {
            if (t < 0) t = 0;
            if (t > 1) t = 1;
            return a + (b - a) * t;
        }

        public static float Acos(float f) => (float)Math.Acos(f);
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        /// <summary>
        /// From min up to but not including max.
        /// </summary>
        public static int Range(int min, int max) => source.Next(min, max);
    }
}
