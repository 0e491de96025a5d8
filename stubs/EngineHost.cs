// Stand-in for the Unity engine's player loop: not the engine, the part of the stand-in that a host
// drives. It holds the scenes (as builders registered by name), wakes what they make, runs frames
// (Start, Update, coroutines, audio, destruction, scene loads) and prints what the engine and the
// outside services would show. The host (example/) and the tests call the public members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        static readonly List<Scene> scenes = new List<Scene>();
        static Scene activeScene, buildScene, keptScene;
        static List<Component> pendingWake = new List<Component>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Behaviour> updaters = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<string, AsyncOperation>> additiveLoads = new List<KeyValuePair<string, AsyncOperation>>();
        static List<Action> nextFrame = new List<Action>();
        static string sceneToLoad;
        static int building, lastId;
        internal static int makingPrefab;
        internal static int frameCount;
        internal static double time;
        internal static readonly List<AudioSource> playing = new List<AudioSource>();

        /// <summary>Everything printed since the last Reset: logs, opened links, audio, device and service calls.</summary>
        public static readonly StringBuilder Output = new StringBuilder();
        /// <summary>Exceptions thrown by the game's callbacks; the engine logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool QuitRequested { get; internal set; }

        static EngineHost() { Reset(); }

        internal static int NextId() { return ++lastId; }

        public static void Print(string line)
        {
            Console.WriteLine(line);
            Output.AppendLine(line);
        }

        static void report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Exceptions.Add(e);
            Print("exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        public static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { report(e); }
        }

        /// <summary>The engine's fresh start, as a new run of the program: no objects, no saved data.</summary>
        public static void Reset()
        {
            foreach (var scene in scenes.ToArray())
                foreach (var root in scene.roots.ToArray())
                    destroyNow(root);
            scenes.Clear();
            builders.Clear();
            executionOrder.Clear();
            pendingWake.Clear();
            startQueue.Clear();
            updaters.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            additiveLoads.Clear();
            nextFrame.Clear();
            playing.Clear();
            sceneToLoad = null;
            building = makingPrefab = frameCount = 0;
            time = 0;
            Time.timeScale = 1;
            Time.deltaTime = 0;
            Time.maximumDeltaTime = 1f / 3f;
            PlayerPrefs.DeleteAll();
            Soomla.Store.SoomlaStore.Reset();
            TapsellSDK.Tapsell.Reset();
            QuitRequested = false;
            Output.Clear();
            Exceptions.Clear();
            keptScene = null;
            activeScene = new Scene { name = "" };
            scenes.Add(activeScene);
        }

        public static void AddScene(string name, Action build) { builders[name] = build; }

        /// <summary>The engine's script execution order: lower runs first (Awake, OnEnable, Start, Update).</summary>
        public static void SetExecutionOrder(Type type, int order) { executionOrder[type] = order; }

        /// <summary>The loaded scenes, DontDestroyOnLoad last, as the engine lists them.</summary>
        public static IEnumerable<Scene> LoadedScenes
        {
            get
            {
                var list = new List<Scene>(scenes);
                if (list.Remove(keptScene)) list.Add(keptScene);
                return list;
            }
        }

        /// <summary>Makes an asset: what it builds is inert (no Awake, Start or Update) and in no scene.</summary>
        public static GameObject Prefab(Func<GameObject> make)
        {
            makingPrefab++;
            try { return make(); }
            finally { makingPrefab--; }
        }

        /// <summary>Loads the first scene, as the player does when it starts.</summary>
        public static void LoadFirst(string name) { load(name, false); }

        internal static void RequestLoad(string name, AsyncOperation additive)
        {
            if (!builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered");
                return;
            }
            if (additive == null) sceneToLoad = name;
            else additiveLoads.Add(new KeyValuePair<string, AsyncOperation>(name, additive));
        }

        static void load(string name, bool additive)
        {
            if (!additive)
            {
                foreach (var old in scenes.ToArray())
                {
                    if (old == keptScene) continue;
                    foreach (var root in old.roots.ToArray()) destroyNow(root);
                    scenes.Remove(old);
                }
            }
            var scene = new Scene { name = name };
            scenes.Add(scene);
            if (!additive) activeScene = scene;
            var previous = buildScene;
            buildScene = scene;
            building++;
            try { Guard(builders[name]); }
            finally { building--; buildScene = previous; }
            var woken = pendingWake;
            pendingWake = new List<Component>();
            wake(woken);
            Print("[scene] " + name + " loaded");
        }

        /// <summary>One frame of dt seconds of real time; game time follows Time.timeScale. The player's
        /// input, if any, comes after Start and before Update, as the engine's event system takes it.</summary>
        public static void Frame(float dt, Action input = null)
        {
            frameCount++;
            Time.deltaTime = Math.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
            time += Time.deltaTime;

            var delivered = nextFrame;
            nextFrame = new List<Action>();
            foreach (var action in delivered) Guard(action);

            var loads = additiveLoads.ToArray();
            additiveLoads.Clear();
            foreach (var pair in loads)
            {
                load(pair.Key, true);
                pair.Value.isDone = true;
            }

            runStarts();
            if (input != null) Guard(input);

            updaters.RemoveAll(b => b.destroyed);
            var current = updaters.ToArray();
            Array.Sort(current, compare);
            foreach (var b in current)
                if (!b.destroyed && b.startCalled && b.enabled && b.gameObject.activeInHierarchy)
                    call(b, "Update");

            foreach (var c in coroutines.ToArray())
                if (!c.done && ready(c)) advance(c);

            foreach (var source in playing.ToArray()) source.tick(dt);

            while (destroyQueue.Count > 0)
            {
                var dying = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in dying) destroyNow(o);
            }
            if (sceneToLoad != null)
            {
                var name = sceneToLoad;
                sceneToLoad = null;
                load(name, false);
            }
        }

        /// <summary>Runs an outside service's answer at the start of the next frame.</summary>
        internal static void Later(Action action) { nextFrame.Add(action); }

        // ---- objects and the life cycle ----

        static int order(Component c)
        {
            int value;
            return executionOrder.TryGetValue(c.GetType(), out value) ? value : 0;
        }

        static int compare(Component a, Component b)
        {
            int byOrder = order(a).CompareTo(order(b));
            return byOrder != 0 ? byOrder : a.id.CompareTo(b.id);
        }

        static MethodInfo find(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo method;
            if (methods.TryGetValue(key, out method)) return method;
            for (var t = type; method == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
                method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            methods[key] = method;
            return method;
        }

        static void call(Component c, string name)
        {
            // A Start declared as IEnumerator is invoked here and its enumerator is dropped, so
            // none of its body runs. This differs from Unity, which runs such a Start as a
            // coroutine.
            var method = find(c.GetType(), name);
            if (method == null) return;
            try { method.Invoke(c, null); }
            catch (Exception e) { report(e); }
        }

        internal static void Place(GameObject go)
        {
            go.scene = buildScene ?? activeScene;
            go.scene.roots.Add(go);
        }

        internal static Component Add(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            go.attach(c);
            if (!go.prefab) wake(new List<Component> { c });
            return c;
        }

        static void wake(List<Component> list)
        {
            if (building > 0)
            {
                pendingWake.AddRange(list);
                return;
            }
            var sorted = list.ToArray();
            Array.Sort(sorted, compare);
            foreach (var c in sorted) wakeOne(c);
        }

        static void wakeOne(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is Behaviour b && find(c.GetType(), "Update") != null) updaters.Add(b);
                call(c, "Awake");
                if (!c.gameObject.activeInHierarchy) return;
            }
            var behaviour = c as Behaviour;
            if (behaviour == null || !behaviour.enabled || behaviour.enabledCalled) return;
            behaviour.enabledCalled = true;
            call(c, "OnEnable");
            if (c is MonoBehaviour mono && !mono.startCalled && !mono.queued)
            {
                mono.queued = true;
                startQueue.Add(mono);
            }
        }

        static void runStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                var queue = startQueue.ToArray();
                Array.Sort(queue, compare);
                foreach (var mono in queue)
                {
                    if (mono.destroyed || mono.startCalled) { startQueue.Remove(mono); continue; }
                    if (!mono.enabled || !mono.gameObject.activeInHierarchy) continue;
                    startQueue.Remove(mono);
                    mono.startCalled = true;
                    any = true;
                    call(mono, "Start");
                }
            }
        }

        static void each(GameObject go, Action<GameObject> action)
        {
            action(go);
            foreach (var child in go.transform.children.ToArray()) each(child.gameObject, action);
        }

        internal static void Refresh(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now || building > 0) return;
            if (now) activate(go);
            else deactivate(go);
        }

        static void activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) wakeOne(c);
            foreach (var child in go.transform.children.ToArray()) activate(child.gameObject);
        }

        static void deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray()) disable(c);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.active) deactivate(child.gameObject);
        }

        static void disable(Component c)
        {
            if (c is MonoBehaviour mono) StopCoroutines(mono);
            var behaviour = c as Behaviour;
            if (behaviour == null || !behaviour.enabledCalled) return;
            behaviour.enabledCalled = false;
            call(c, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) wakeOne(b);
            else if (b.enabledCalled)
            {
                b.enabledCalled = false;
                call(b, "OnDisable");
            }
        }

        static Scene sceneOf(GameObject go)
        {
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            return go.scene;
        }

        internal static void Reparent(Transform t, Transform parent, bool worldPositionStays)
        {
            var go = t.gameObject;
            bool was = go.activeInHierarchy;
            var world = t.position;
            var scene = sceneOf(go);
            if (t.parentTr != null) t.parentTr.children.Remove(t);
            else if (scene != null) scene.roots.Remove(go);
            t.parentTr = parent;
            if (parent != null)
            {
                parent.children.Add(t);
                go.scene = null;
            }
            else if (scene != null)
            {
                go.scene = scene;
                scene.roots.Add(go);
            }
            if (worldPositionStays) t.position = world;
            Refresh(go, was);
        }

        internal static void KeepOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects");
                return;
            }
            if (keptScene == null)
            {
                keptScene = new Scene { name = "DontDestroyOnLoad" };
                scenes.Add(keptScene);
            }
            go.scene.roots.Remove(go);
            go.scene = keptScene;
            keptScene.roots.Add(go);
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if (!obj) return;
            if (immediate) destroyNow(obj);
            else destroyQueue.Add(obj);
        }

        static void destroyNow(Object obj)
        {
            if (!obj) return;
            // Only a GameObject gets through this cast. A Component passed to Destroy makes it
            // throw in this stub, unlike Unity, which removes just that component.
            var go = (GameObject)obj;
            if (go.activeInHierarchy) deactivate(go);
            each(go, o =>
            {
                foreach (var c in o.components.ToArray())
                {
                    if (c.awoken) call(c, "OnDestroy");
                    c.destroyed = true;
                }
            });
            var scene = sceneOf(go);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            else if (scene != null) scene.roots.Remove(go);
            each(go, o => o.destroyed = true);
        }

        // ---- Instantiate: a copy of the whole hierarchy, its inner references pointed at the copy ----

        internal static Object Clone(Object original)
        {
            var root = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var made = new List<Component>();
            building++;
            try
            {
                var copy = cloneTree(root, null, map, made);
                copy.name = root.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component source && !(source is Transform))
                        copyFields(source, (Component)pair.Value, map);
                copy.transform.position = root.transform.position;
            }
            finally { building--; }
            wake(made);
            return map[original];
        }

        static GameObject cloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> made)
        {
            var go = new GameObject(source.name) { active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.attach(copy);
                map[c] = copy;
                made.Add(copy);
            }
            foreach (var child in source.transform.children) cloneTree(child.gameObject, go.transform, map, made);
            return go;
        }

        // The engine copies a component's serialized fields: its public ones.
        static void copyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            if (source is Behaviour b) ((Behaviour)copy).on = b.on;
            // This stub copies every public, writable instance field, of any type, and no private
            // ones. Unity also copies private fields marked SerializeField and skips types it
            // can't serialize, such as a Dictionary. Only arrays are copied into new ones here, so
            // a List field ends up shared between the original and the copy, whereas Unity gives
            // the copy its own list.
            for (var t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)))
                        field.SetValue(copy, remap(field.GetValue(source), map));
        }

        static object remap(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (value is Object o) return map.TryGetValue(o, out mapped) ? mapped : o;
            if (!(value is Array array)) return value;
            var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
            for (int i = 0; i < array.Length; i++) copy.SetValue(remap(array.GetValue(i), map), i);
            return copy;
        }

        // ---- coroutines: resumed each frame after Update ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.ToArray())
                if (ReferenceEquals(c.owner, owner))
                {
                    c.done = true;
                    coroutines.Remove(c);
                }
        }

        static bool ready(Coroutine c)
        {
            if (c.frame >= frameCount) return false;
            if (c.wait is WaitForSeconds) return time >= c.resumeAt;
            if (c.wait is AsyncOperation operation) return operation.isDone;
            // Any other yielded value, including a nested Coroutine, resumes on the next frame
            // here. In Unity, yielding a Coroutine waits until that coroutine has finished.
            return true;
        }

        static void advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { report(e); more = false; }
            if (!more || c.done)
            {
                c.done = true;
                coroutines.Remove(c);
                return;
            }
            c.wait = c.routine.Current;
            c.frame = frameCount;
            if (c.wait is WaitForSeconds wait) c.resumeAt = time + wait.seconds;
        }
    }
}
