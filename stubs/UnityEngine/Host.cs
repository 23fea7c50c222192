// A stand-in for the Unity engine, not Unity: the player loop, the clock and the keyboard. The
// program that plays the host (the example, or a test) builds the scene, says which keys are
// held and runs frames; it reads the scene between frames, when the frame is shown.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// The fixed step, run once a frame, so it is also the frame's length.
        /// </summary>
        public const float step = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Script> scripts = new List<Script>();
        static readonly List<IEnumerator> afterPhysics = new List<IEnumerator>();
        static readonly List<IEnumerator> afterUpdate = new List<IEnumerator>();
        static readonly List<IEnumerator> endOfFrame = new List<IEnumerator>();

        sealed class Script
        {
            public MonoBehaviour behaviour;
            public bool started;
            public Action start, fixedUpdate, update;
        }

        /// <summary>
        /// The keys held from the next frame on, until the host says otherwise.
        /// </summary>
        public static void Hold(params KeyCode[] keys) => Input.held = new HashSet<KeyCode>(keys);

        /// <summary>
        /// One frame: Start for new scripts, FixedUpdate, the physics step, coroutines waiting on
        /// WaitForFixedUpdate, Update, the other coroutines. The frame is shown when this returns;
        /// coroutines waiting on WaitForEndOfFrame resume when the next frame begins.
        /// </summary>
        public static void Frame()
        {
            Resume(endOfFrame);
            IEnumerator[] waiting = afterUpdate.ToArray();
            afterUpdate.Clear();
            foreach (Script script in Running())
                if (!script.started)
                {
                    script.started = true;
                    script.start?.Invoke();
                }
            foreach (Script script in Running()) script.fixedUpdate?.Invoke();
            foreach (Rigidbody body in Active<Rigidbody>()) body.Step(step);
            Resume(afterPhysics);
            foreach (Script script in Running()) script.update?.Invoke();
            foreach (IEnumerator routine in waiting) Run(routine);
            Time.time += step;
            Input.before = Input.held;
        }

        /// <summary>
        /// Empties the scene, the keyboard and the clock, as a new scene would.
        /// </summary>
        public static void Clear()
        {
            objects.Clear();
            scripts.Clear();
            afterPhysics.Clear();
            afterUpdate.Clear();
            endOfFrame.Clear();
            Input.held = Input.before = new HashSet<KeyCode>();
            Time.time = 0;
        }

        internal static T[] Active<T>() => objects.Where(o => o.active).SelectMany(o => o.components).OfType<T>().ToArray();

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour behaviour)
                scripts.Add(new Script { behaviour = behaviour, start = Message(behaviour, "Start"), fixedUpdate = Message(behaviour, "FixedUpdate"), update = Message(behaviour, "Update") });
        }

        static Action Message(MonoBehaviour behaviour, string name)
        {
            MethodInfo method = behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return method == null ? null : (Action)Delegate.CreateDelegate(typeof(Action), behaviour, method);
        }

        static Script[] Running() => scripts.Where(s => s.behaviour.gameObject.active).ToArray();

        internal static void Run(IEnumerator routine)
        {
            if (!routine.MoveNext()) return;
            if (routine.Current is WaitForFixedUpdate) afterPhysics.Add(routine);
            else if (routine.Current is WaitForEndOfFrame) endOfFrame.Add(routine);
            else afterUpdate.Add(routine);
        }

        static void Resume(List<IEnumerator> waiting)
        {
            IEnumerator[] now = waiting.ToArray();
            waiting.Clear();
            foreach (IEnumerator routine in now) Run(routine);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime => Host.step;
    }

    public enum KeyCode { A, D, G, Q, R, S, T, W, Space, LeftControl, LeftShift, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5 }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> before = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKey(string name) => Enum.TryParse(name, true, out KeyCode key) && GetKey(key);

        /// <summary>
        /// True in the first frame a key is held.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
    }
}
