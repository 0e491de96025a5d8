// Stand-in for the Unity engine's object model (UnityEngine): not the engine, a plain replacement
// written from this project's calls so that its scripts run here. Objects, components, the
// hierarchy, activation, cloning and coroutines; the frame loop and the scenes are in EngineHost.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal readonly int id = EngineHost.NextId();

        public virtual string name { get; set; }

        // A destroyed object counts as null, as in the engine.
        static bool isNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !isNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (isNull(a) || isNull(b)) return isNull(a) && isNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return id; }
        /// <summary>
        /// Gives the bare name, unlike Unity, whose ToString adds the type in parentheses after the
        /// name.
        /// </summary>
        public override string ToString() { return name; }

        public static Object Instantiate(Object original) { return EngineHost.Clone(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)EngineHost.Clone(original); }
        public static void Destroy(Object obj) { EngineHost.Destroy(obj, false); }
        public static void DestroyImmediate(Object obj) { EngineHost.Destroy(obj, true); }
        public static void DontDestroyOnLoad(Object target) { EngineHost.KeepOnLoad(target); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneManagement.Scene scene;
        internal bool prefab;
        internal bool active = true;

        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            prefab = EngineHost.makingPrefab > 0;
            transform = new Transform();
            attach(transform);
            if (!prefab) EngineHost.Place(this);
        }

        internal void attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)EngineHost.Add(this, typeof(T));
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (!c.destroyed && c is T found) return found;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
                if (!c.destroyed && c is T found) list.Add(found);
            return list.ToArray();
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !active || prefab) return false;
                var parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            EngineHost.Refresh(this, was);
        }
    }

    public class Component : Object
    {
        internal bool awoken, enabledCalled, startCalled, queued;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                EngineHost.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { EngineHost.StopCoroutines(this); }
        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class Transform : Component
    {
        internal Transform parentTr;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        /// <summary>
        /// World position here is the parent's position plus the local position; the parent's
        /// rotation and scale are ignored. Unity applies them too.
        /// </summary>
        public Vector3 position
        {
            get { return parentTr == null ? localPosition : parentTr.position + localPosition; }
            set { localPosition = parentTr == null ? value : value - parentTr.position; }
        }

        public Transform parent { get { return parentTr; } set { SetParent(value); } }
        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform parent, bool worldPositionStays) { EngineHost.Reparent(this, parent, worldPositionStays); }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double resumeAt;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>
    /// Scene is a class in this stub, so two references are equal only when they are the same
    /// object; in Unity, Scene is a struct.
    /// </summary>
    public sealed class Scene
    {
        internal readonly List<GameObject> roots = new List<GameObject>();
        public string name { get; internal set; }
        public GameObject[] GetRootGameObjects() { return roots.ToArray(); }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { EngineHost.RequestLoad(sceneName, null); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var operation = new AsyncOperation();
            EngineHost.RequestLoad(sceneName, operation);
            return operation;
        }
    }
}
