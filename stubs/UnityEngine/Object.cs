// Stand-in for the Unity engine: objects, components and the messages the engine sends them.
// It draws nothing; Engine.cs runs the frames.
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>False once the object is destroyed, as in the engine.</summary>
        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        /// <summary>The object leaves at the end of the frame.</summary>
        public static void Destroy(Object o) => Engine.destroyQueue.Add(o);

        public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).kept = true;

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();

        public override string ToString() => name;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool Kept => kept || transform.parent != null && transform.parent.gameObject.Kept;
        internal bool IsUnder(GameObject g) => this == g || transform.parent != null && transform.parent.gameObject.IsUnder(g);

        /// <summary>Activating wakes and enables the components of this object and of what it holds.</summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            // Deactivating sends no OnDisable to its behaviours, and neither does setting enabled
            // to false; Unity sends OnDisable in both cases.
            active = value;
            if (!was && activeInHierarchy)
                Engine.Activate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(required.type.IsInstanceOfType))
                    AddComponent(required.type);
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy && !Engine.loading)
                component.Activate();
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

        /// <summary>
        /// Any tag matches or gives null here, unlike Unity, which throws for a tag that is not
        /// defined in the project.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal bool awake;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        internal virtual void Activate() => awake = true;
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                bool was = _enabled;
                _enabled = value;
                if (!was && value && gameObject.activeInHierarchy)
                    Activate();
            }
        }
    }

    /// <summary>The engine's messages (Awake, OnEnable, Start, Update, OnDestroy) are found by name.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal override void Activate()
        {
            if (!awake)
            {
                awake = true;
                Send("Awake");
            }
            if (enabled)
                Send("OnEnable");
        }

        internal object Send(string message) =>
            Method(message)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);

        MethodInfo Method(string name)
        {
            for (var t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (m != null)
                    return m;
            }
            return null;
        }

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Send(methodName));

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));
    }
}
