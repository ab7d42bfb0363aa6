// Stand-in for the Unity engine's player loop, scene loading, time and small static services.
// The host registers its scene builders here and lets time pass in fixed frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame is exactly 0.02 s of game time, and Time.deltaTime always reads this value,
        /// unlike Unity, where frame length follows the real frame rate.
        /// </summary>
        public const float frameTime = 0.02f;
        /// <summary>One builder per build index; it creates the scene's objects, as the editor's scene holds them.</summary>
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        /// <summary>Every live object, in the order it was made.</summary>
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Queue<AsyncOperation> loads = new Queue<AsyncOperation>();
        internal static bool loading;
        internal static double time;
        static int frame;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public double until;
        }

        /// <summary>Lets the given seconds of game time pass, one frame at least.</summary>
        public static void Run(float seconds)
        {
            for (int n = Math.Max(1, (int)Math.Round(seconds / frameTime)); n > 0; n--)
                Frame();
        }

        /// <summary>Forgets every object and all that is pending, for a fresh start.</summary>
        public static void Reset()
        {
            objects.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            routines.Clear();
            loads.Clear();
        }

        static void Frame()
        {
            frame++;
            time += frameTime;
            Time.deltaTime = frameTime;
            while (loads.Count > 0)
                Load(loads.Dequeue());

            var behaviours = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            // Start and Update go out in the order objects were made, ignoring
            // DefaultExecutionOrder, which this stub applies only when a scene wakes. Unity
            // applies it to Start and Update too.
            foreach (var b in behaviours.Where(b => b.awake && b.enabled && !b.started))
            {
                b.started = true;
                b.Send("Start");
            }
            foreach (var b in behaviours.Where(b => b.started && b.enabled && b.gameObject.activeInHierarchy && !b.destroyed))
                b.Send("Update");

            foreach (var r in routines.ToList())
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy)
                    routines.Remove(r);
                else if (r.frame < frame && (r.body.Current is AsyncOperation op ? op.isDone : time >= r.until - 1e-6) && !Step(r))
                    routines.Remove(r);
            }

            foreach (var call in invokes.Where(i => time >= i.due - 1e-6).ToList())
            {
                invokes.Remove(call);
                if (call.owner)
                    call.owner.Send(call.method);
            }

            foreach (var o in destroyQueue.ToList())
                Kill(o);
            destroyQueue.Clear();
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            if (Step(r))
                routines.Add(r);
        }

        static bool Step(Routine r)
        {
            if (!r.body.MoveNext())
                return false;
            r.frame = frame;
            r.until = r.body.Current is WaitForSeconds w ? time + w.seconds : 0;
            return true;
        }

        internal static void Activate(GameObject root)
        {
            if (loading)
                return;
            foreach (var g in objects.Where(g => g.activeInHierarchy && g.IsUnder(root)).ToList())
                foreach (var c in g.components.ToList())
                    c.Activate();
        }

        static void Kill(Object o)
        {
            if (o.destroyed)
                return;
            if (o is GameObject g)
            {
                foreach (var child in objects.Where(c => c.transform.parent == g.transform).ToList())
                    Kill(child);
                foreach (var c in g.components.ToList())
                    Kill(c);
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                // Destroying sends OnDestroy but never OnDisable, while Unity first calls
                // OnDisable on an enabled behaviour of an active object.
                if (c is MonoBehaviour b && b.awake)
                    b.Send("OnDestroy");
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
            invokes.RemoveAll(i => i.owner == o);
        }

        /// <summary>Unloads all that is not kept, builds the scene, and only then wakes what it holds.</summary>
        static void Load(AsyncOperation op)
        {
            foreach (var g in objects.Where(g => !g.Kept).ToList())
                Kill(g);
            int first = objects.Count;
            loading = true;
            scenes[op.sceneBuildIndex]();
            loading = false;
            foreach (var c in objects.Skip(first).SelectMany(g => g.components).OrderBy(WakeOrder).ToList())
                if (!c.awake && c.gameObject.activeInHierarchy)
                    c.Activate();
            op.isDone = true;
        }

        /// <summary>Scripts marked with a lower order wake first; the rest keep the order they were made in.</summary>
        static int WakeOrder(Component c) =>
            (c.GetType().GetCustomAttributes(typeof(DefaultExecutionOrder), true).FirstOrDefault() as DefaultExecutionOrder)?.order ?? 0;

        internal static AsyncOperation QueueLoad(int sceneBuildIndex)
        {
            var op = new AsyncOperation { sceneBuildIndex = sceneBuildIndex };
            loads.Enqueue(op);
            return op;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultExecutionOrder : Attribute
    {
        public readonly int order;

        public DefaultExecutionOrder(int order) => this.order = order;
    }

    public class AsyncOperation
    {
        internal int sceneBuildIndex;
        public bool isDone { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>Both ends can be drawn.</summary>
        public static float Range(float min, float max) => min + (float)(random.Next() / (double)(int.MaxValue - 1)) * (max - min);

        /// <summary>max is never drawn.</summary>
        public static int Range(int min, int max) => min < max ? random.Next(min, max) : min;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    /// <summary>Kept in memory for the run; a missing key reads 0.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Holds only ints, and nothing outlives the process, whereas Unity's PlayerPrefs also hold
        /// floats and strings and are saved between runs.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key) => ints.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type) => this.type = type;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenu : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is swapped at the start of the next frame.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.QueueLoad(sceneBuildIndex);
    }
}
