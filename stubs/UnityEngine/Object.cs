// A stand-in for the Unity engine, not Unity: scene objects and components, only as the scripts in
// src/ and the example use them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Places a new object with the original's name and tag. Its components are not copied.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var source = (GameObject)original;
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public override string ToString() => name;
    }

    /// <summary>
    /// A new GameObject joins the scene at once. An inactive one gets no calls and no raycast hits.
    /// </summary>
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Host.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Host.Register(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Runs the routine at once up to its first yield; the host resumes it as its yield asks.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Host.Run(routine);
    }

    public class WaitForFixedUpdate { }

    public class WaitForEndOfFrame { }

    /// <summary>
    /// A transform with a parent moves and turns with it. Scale is the object's own; a parent's
    /// scale does not carry over to its children.
    /// </summary>
    public class Transform
    {
        public Transform parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation.Rotate(localPosition);
            set => localPosition = parent == null ? value : parent.rotation.Inverse().Rotate(value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : parent.rotation.Inverse() * value;
        }

        public Vector3 forward => rotation.Rotate(new Vector3(0, 0, 1));
        public Vector3 right => rotation.Rotate(new Vector3(1, 0, 0));
        public Vector3 up => rotation.Rotate(new Vector3(0, 1, 0));

        /// <summary>
        /// Turns in local space by Euler angles in degrees.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(new Vector3(xAngle, yAngle, zAngle));

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn.Rotate(position - point);
            rotation = turn * rotation;
        }
    }
}
