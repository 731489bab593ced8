// Stand-in for the Unity engine's player loop (UnityEngine): the frame with its script messages,
// invokes, coroutines and destroys, and Application, Time, Input and Debug. Written from the
// game's scripts; the host builds scenes, sets the held inputs and calls Application.RunFrame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class Invocation
        {
            internal MonoBehaviour target;
            internal string method;
            internal float time, rate;
        }

        const float Tolerance = 1e-4f;
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float time)> pendingDestroys = new List<(Object, float)>();
        internal static bool loading, inFrame;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Call(MonoBehaviour target, string name, params object[] args)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                for (Type type = key.Item1; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethods(Members).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                methods[key] = method;
            }
            try
            {
                method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
                foreach (var field in type.GetFields(Members))
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        yield return field;
        }

        /// <summary>Awake the first time the object is active, then OnEnable; Start waits for the next frame.</summary>
        internal static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy) Call(behaviour, "OnEnable");
        }

        internal static T Clone<T>(T original, Vector3? position) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var (from, to) in map)
            {
                if (from is Transform || from is GameObject) continue;
                foreach (var field in SerializedFields(from.GetType()))
                    field.SetValue(to, Remap(field.GetValue(from), map));
                if (to is Behaviour behaviour) behaviour.on = ((Behaviour)from).on;
            }
            if (position.HasValue) copy.transform.position = position.Value;
            if (!loading && copy.inScene)
                foreach (var o in copy.Tree().Where(o => o.activeInHierarchy).ToList())
                    foreach (var behaviour in o.components.OfType<MonoBehaviour>().ToList())
                        Wake(behaviour);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.localRotation = source.transform.localRotation;
            foreach (var component in source.components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in source.transform.children.ToList())
                CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        // References into the copied hierarchy point at the copies; others stay as they are.
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj && map.TryGetValue(obj, out var copy)) return copy;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copies = (Array)array.Clone();
                for (int i = 0; i < copies.Length; i++) copies.SetValue(Remap(copies.GetValue(i), map), i);
                return copies;
            }
            return value;
        }

        internal static void Resume(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                coroutine.stopped = true;
                return;
            }
            coroutine.yieldedFrame = Time.frame;
            // Only WaitForSeconds delays here; any other yielded value, a WaitUntil or a nested
            // coroutine included, resumes on the next frame, whereas Unity waits for that
            // condition or coroutine.
            coroutine.resumeAt = coroutine.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var coroutine in coroutines.Where(c => c.owner == owner)) coroutine.stopped = true;
        }

        /// <summary>The scene's active objects, outside prefabs.</summary>
        internal static IEnumerable<GameObject> Live() => objects.ToList().Where(o => o.inScene && o.activeInHierarchy);

        static List<MonoBehaviour> Behaviours() => Live().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static void Broadcast(string method)
        {
            foreach (var behaviour in Behaviours())
                if (behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy && !behaviour.destroyed)
                    Call(behaviour, method);
        }

        /// <summary>
        /// One frame: Start, FixedUpdate, physics, due invokes, Update, coroutines, LateUpdate,
        /// destroys, a requested scene load, then time advances.
        /// </summary>
        internal static void RunFrame()
        {
            inFrame = true;
            foreach (var behaviour in Behaviours())
                if (behaviour.awoken && !behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy && !behaviour.destroyed)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            // FixedUpdate and the physics step run exactly once per frame here, while Unity runs
            // them once for each fixed step that fits into the elapsed time, which can be none or
            // several.
            Broadcast("FixedUpdate");
            Physics2D.Step();
            foreach (var invocation in invokes.ToList())
            {
                if (invocation.target.destroyed) invokes.Remove(invocation);
                if (invocation.target.destroyed || invocation.time > Time.time + Tolerance) continue;
                if (invocation.rate > 0) invocation.time += invocation.rate;
                else invokes.Remove(invocation);
                Call(invocation.target, invocation.method);
            }
            Broadcast("Update");
            foreach (var coroutine in coroutines.ToList())
                if (!coroutine.stopped && !coroutine.owner.destroyed && coroutine.yieldedFrame < Time.frame && coroutine.resumeAt <= Time.time + Tolerance)
                    Resume(coroutine);
            coroutines.RemoveAll(c => c.stopped || c.owner.destroyed);
            Broadcast("LateUpdate");
            foreach (var pending in pendingDestroys.ToList().Where(p => p.time <= Time.time + Tolerance))
            {
                pendingDestroys.Remove(pending);
                DestroyNow(pending.obj);
            }
            inFrame = false;
            if (SceneManager.requested >= 0) SceneManager.Load(SceneManager.requested);
            Time.frame++;
            Input.EndFrame();
        }

        /// <summary>
        /// No OnDestroy is ever called here, unlike Unity; a single component is also removed
        /// without OnDisable, which Unity calls on an enabled behaviour.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                return;
            }
            var gameObject = (GameObject)obj;
            var tree = gameObject.Tree().ToList();
            foreach (var o in tree.Where(o => o.activeInHierarchy && o.inScene))
                foreach (var behaviour in o.components.OfType<MonoBehaviour>())
                    if (behaviour.awoken && behaviour.enabled) Call(behaviour, "OnDisable");
            gameObject.transform.parent = null;
            foreach (var o in tree)
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
                objects.Remove(o);
            }
        }

        /// <summary>Drops every object of the scene, prefabs included, with OnDisable for the active ones.</summary>
        internal static void Unload()
        {
            loading = true;
            foreach (var behaviour in Behaviours().Where(b => b.awoken && b.enabled))
                Call(behaviour, "OnDisable");
            foreach (var o in objects)
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            invokes.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            Physics2D.contacts.Clear();
        }
    }

    public static class Application
    {
        /// <summary>Host API: Quit was called.</summary>
        public static bool hasQuit { get; private set; }

        public static void Quit() => hasQuit = true;

        /// <summary>Host API: runs one frame.</summary>
        public static void RunFrame() => Engine.RunFrame();
    }

    public static class Time
    {
        internal static int frame;
        /// <summary>
        /// A fixed 0.02 s per frame, so time is the frame count × 0.02; Unity measures deltaTime
        /// from each real frame's duration.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time => (float)(frame * 0.02);
    }

    public enum KeyCode
    {
        E,
        Escape,
        O,
        P
    }

    public static class Input
    {
        static HashSet<string> held = new HashSet<string>(), heldBefore = new HashSet<string>();

        /// <summary>Host API: the inputs held from this frame on, by Unity's names ("right", "space", "mouse 0").</summary>
        public static void SetHeld(IEnumerable<string> names) => held = new HashSet<string>(names);

        internal static void EndFrame() => heldBefore = new HashSet<string>(held);

        public static bool GetKeyDown(string name) => held.Contains(name) && !heldBefore.Contains(name);
        public static bool GetKeyUp(string name) => !held.Contains(name) && heldBefore.Contains(name);
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().ToLowerInvariant());
        public static bool GetMouseButtonDown(int button) => GetKeyDown("mouse " + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp("mouse " + button);
        /// <summary>
        /// Only "Jump", read from space, is known here, and any other button gives false, whereas
        /// Unity reads the buttons defined in its Input Manager.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttonName == "Jump" && GetKeyDown("space");

        /// <summary>Horizontal is right/d minus left/a; no pad is attached, so other axes are 0.</summary>
        public static float GetAxis(string axisName)
        {
            if (axisName != "Horizontal") return 0f;
            // Jumps straight to -1, 0 or 1, with opposite keys cancelling; Unity's GetAxis eases
            // toward that value over several frames.
            return (held.Contains("right") || held.Contains("d") ? 1f : 0f) - (held.Contains("left") || held.Contains("a") ? 1f : 0f);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine(message);
    }
}
