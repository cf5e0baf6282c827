// The engine stand-in's player loop (not a Unity type): calls the life-cycle messages by reflection as Unity does,
// runs frames in fixed time steps, steps coroutines and Invokes, destroys at the end of a frame and loads scenes.
// The host and the tests drive it; no real waiting happens.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Game seconds a frame lasts (before timeScale).</summary>
        public static float frameStep = 1f / 30f;
        /// <summary>Exceptions the game code threw in messages and coroutines (Unity logs them and goes on).</summary>
        public static readonly List<Exception> errors = new List<Exception>();
        /// <summary>When true, a component added by a scene setup or a test gets blank placeholders for its null engine-typed serialized fields.</summary>
        public static bool placeholders = true;

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        static int gameCodeDepth;
        static readonly Assembly engineAssembly = typeof(EngineLoop).Assembly;

        /// <summary>Destroys every object and resets time and scenes (for a fresh start in tests).</summary>
        public static void Reset()
        {
            foreach (var go in gameObjects.ToList()) if (go.transform.parent == null) DestroyNow(go);
            gameObjects.Clear();
            destroyQueue.Clear();
            errors.Clear();
            SceneManager.Reset();
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            Application.quitRequested = false;
        }

        public static void RunFrames(int count) { for (int i = 0; i < count; i++) Frame(); }
        /// <summary>Runs frames for the given seconds of unscaled game time.</summary>
        public static void RunFor(float seconds)
        {
            float end = Time.unscaledTime + seconds - frameStep / 2;
            while (Time.unscaledTime < end && !Application.quitRequested) Frame();
        }
        /// <summary>Runs frames until the condition holds or the seconds pass; answers the condition.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.unscaledTime + maxSeconds;
            while (!condition() && Time.unscaledTime < end) Frame();
            return condition();
        }

        public static void Frame()
        {
            Time.frameCount++;
            // Every frame lasts exactly frameStep here, so deltaTime only changes with timeScale.
            // Unity measures each frame's real elapsed time, so its deltaTime varies from frame to
            // frame.
            Time.unscaledDeltaTime = frameStep;
            Time.unscaledTime += frameStep;
            Time.deltaTime = frameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            gameCodeDepth++;
            try
            {
                var behaviours = Behaviours();
                foreach (var b in behaviours)
                    if (!b.started && b.isActiveAndEnabled) { b.started = true; CallMessage(b, "Start", null); }
                // FixedUpdate runs exactly once per frame here. Unity runs it zero or more times
                // per frame, once for each fixed timestep that fits in the elapsed time.
                foreach (var b in behaviours) if (b.started && b.isActiveAndEnabled) CallMessage(b, "FixedUpdate", null);
                foreach (var b in behaviours) if (b.started && b.isActiveAndEnabled) CallMessage(b, "Update", null);
                foreach (var m in behaviours.OfType<MonoBehaviour>()) if (!m.destroyed && m.gameObject.activeInHierarchy) m.RunInvokes();
                StepCoroutines(false);
                foreach (var b in behaviours) if (b.started && b.isActiveAndEnabled) CallMessage(b, "LateUpdate", null);
                StepCoroutines(true);
            }
            finally { gameCodeDepth--; }
            foreach (var entry in destroyQueue.Where(e => e.due <= Time.time).ToList())
            {
                destroyQueue.Remove(entry);
                DestroyNow(entry.obj);
            }
            SceneManager.EndOfFrame();
            Input.EndFrame();
        }

        static List<Behaviour> Behaviours()
        {
            var list = new List<Behaviour>();
            foreach (var go in gameObjects.ToList())
                if (!go.destroyed) list.AddRange(go.components.OfType<Behaviour>());
            return list;
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var go in gameObjects.ToList())
                foreach (var m in go.components.OfType<MonoBehaviour>().ToList())
                    foreach (var co in m.coroutines.ToList())
                        if (co.Ready(endOfFrame)) co.Step();
        }

        internal static void ComponentAdded(Component c)
        {
            // Unity leaves an unassigned GameObject or Component field null. Here, with
            // placeholders on, each such serialized field gets a new child object named after the
            // field, and a component field gets that component added to it.
            if (placeholders && (gameCodeDepth == 0 || SceneManager.inSetup) && c.GetType().Assembly != engineAssembly)
                FillPlaceholders(c);
            if (c.gameObject.activeInHierarchy) Wake(c);
        }

        /// <summary>Awake then OnEnable for the active components of a new (instantiated) hierarchy.</summary>
        internal static void Activate(GameObject go)
        {
            if (go.activeInHierarchy) ActivationChanged(go, true);
        }

        static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                CallMessage(c, "Awake", null);
            }
            if (c is Behaviour b && b.enabled && !b.onEnableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.onEnableCalled = true;
                CallMessage(b, "OnEnable", null);
            }
        }

        static void Sleep(Component c)
        {
            if (c is Behaviour b && b.onEnableCalled)
            {
                b.onEnableCalled = false;
                CallMessage(b, "OnDisable", null);
            }
            if (c is MonoBehaviour m) m.StopAllCoroutines();
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            foreach (var c in go.components.ToList())
            {
                if (go.destroyed || go.activeInHierarchy != nowActive) return;
                if (nowActive) Wake(c); else Sleep(c);
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, nowActive);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else if (b.onEnableCalled) { b.onEnableCalled = false; CallMessage(b, "OnDisable", null); }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (destroyQueue.Any(e => ReferenceEquals(e.obj, obj))) return;
            destroyQueue.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyComponent(c, go.activeInHierarchy);
                go.destroyed = true;
                go.transform.SetParentRaw(null);
                gameObjects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (active) Sleep(c);
            if (c is MonoBehaviour m) m.CancelInvoke();
            if (c.awoken) CallMessage(c, "OnDestroy", null);
            c.destroyed = true;
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo found)) methods[(type, name)] = found = LookUp(type, name);
            return found;
        }

        static MethodInfo LookUp(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>Calls a message method by name (any visibility), as Unity does; answers whether the component had it.</summary>
        internal static bool CallMessage(Component c, string methodName, object value)
        {
            if (c.destroyed) return false;
            MethodInfo m = FindMethod(c.GetType(), methodName);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            Guard(() =>
            {
                object result = m.Invoke(c, args);
                if (result is IEnumerator routine && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
            }, c);
            return true;
        }

        internal static void Guard(Action action, Object context)
        {
            gameCodeDepth++;
            try { action(); }
            catch (TargetInvocationException e) { Report(e.InnerException, context); }
            catch (Exception e) { Report(e, context); }
            finally { gameCodeDepth--; }
        }

        internal static void Report(Exception e, Object context)
        {
            errors.Add(e);
            Debug.LogException(e, context);
        }

        static void FillPlaceholders(Component c)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != engineAssembly; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.GetValue(c) != null) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object placeholder = Placeholder(f.FieldType, f.Name, c.gameObject);
                    if (placeholder != null) f.SetValue(c, placeholder);
                }
            }
        }

        static object Placeholder(Type type, string name, GameObject owner)
        {
            if (type.Assembly != engineAssembly || type.IsAbstract || type.IsInterface || !type.IsClass) return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name, true);
                go.transform.SetParentRaw(owner.transform);
                if (type == typeof(GameObject)) return go;
                return go.AddComponent(type);
            }
            if (type.GetConstructor(Type.EmptyTypes) == null || typeof(Delegate).IsAssignableFrom(type)) return null;
            object asset = Activator.CreateInstance(type);
            if (asset is Object o) o.name = name;
            return asset;
        }
    }
}
