// A plain stand-in of the Unity engine so that the game's scripts run headless: the frame loop,
// messages, coroutines, destroying, scene loading, time and logging.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int holding;

        /// <summary>
        /// Runs frames: Start, the physics step, Update, coroutines, due Destroys, a requested
        /// scene load.
        /// </summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Time.frameCount++;
                Time.deltaTime = Time.timeScale * Time.unscaledDeltaTime;
                foreach (Behaviour b in Live())
                    if (!b.started && b.onEnabled)
                    {
                        b.started = true;
                        Send(b, "Start");
                    }
                if (Time.timeScale > 0) Physics.Step(Time.deltaTime);
                foreach (Behaviour b in Live())
                    if (b.started && b.onEnabled) Send(b, "Update");
                RunCoroutines();
                RunDestroys();
                SceneManagement.SceneManager.LoadPending();
            }
        }

        static List<Behaviour> Live()
        {
            behaviours.RemoveAll(b => b.destroyed);
            return behaviours.Where(b => b.gameObject.live).ToList();
        }

        // Every active object of the scene, parents before children.
        internal static IEnumerable<GameObject> Active() => roots.ToList().SelectMany(Tree).Where(g => g.activeInHierarchy && g.live);

        internal static IEnumerable<GameObject> Tree(GameObject root)
            => new[] { root }.Concat(root.transform.Cast<Transform>().SelectMany(child => Tree(child.gameObject)));

        static IEnumerable<Behaviour> BehavioursIn(GameObject root) => Tree(root).SelectMany(g => g.components.OfType<Behaviour>()).ToList();

        /// <summary>Awake and OnEnable for what has become active, unless a scene is being built.</summary>
        internal static void Wake(GameObject root)
        {
            // Awake waits here until the whole scene is built, unlike Unity, which calls it as
            // each active component is added.
            if (holding > 0 || !root.live) return;
            foreach (Behaviour b in BehavioursIn(root))
            {
                if (!b.gameObject.activeInHierarchy || b.destroyed) continue;
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                if (b.enabled && b.gameObject.activeInHierarchy) SetEnabled(b, true);
            }
        }

        internal static void Sleep(GameObject root)
        {
            foreach (Behaviour b in BehavioursIn(root))
                if (b.onEnabled) SetEnabled(b, false);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.onEnabled == value) return;
            b.onEnabled = value;
            Send(b, value ? "OnEnable" : "OnDisable");
        }

        /// <summary>Calls a message found by name on the class or its bases, whatever its access.</summary>
        internal static void Send(Component target, string message, object argument = null)
        {
            MethodInfo method = Find(target.GetType(), message);
            if (method == null) return;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>Sends a message to every script of an object.</summary>
        internal static void SendToScripts(GameObject target, string message, object argument = null)
        {
            foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>().ToList())
                if (target.live) Send(script, message, argument);
        }

        static MethodInfo Find(Type type, string message)
        {
            if (methods.TryGetValue((type, message), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
            return methods[(type, message)] = found;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine, frame = Time.frameCount };
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        static void Advance(Coroutine coroutine)
        {
            try
            {
                if (coroutine.routine.MoveNext())
                    coroutine.wait = coroutine.routine.Current is WaitForSeconds w ? w.seconds : 0;
                else
                    coroutine.done = true;
            }
            catch (Exception e)
            {
                coroutine.done = true;
                Debug.LogException(e);
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                // A coroutine stops with its object; one started this frame waits for the next.
                if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (c.frame < Time.frameCount && (c.wait -= Time.deltaTime) <= 1e-5f) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Destroy(Object obj, float time) => destroys.Add((obj, time));

        static void RunDestroys()
        {
            for (int i = 0; i < destroys.Count; i++)
                destroys[i] = (destroys[i].obj, destroys[i].time - Time.deltaTime);
            foreach (var (obj, _) in destroys.Where(d => d.time <= 1e-5f).ToList())
                DestroyNow(obj);
            destroys.RemoveAll(d => d.time <= 1e-5f);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is not GameObject go)
            {
                obj.destroyed = true;
                return;
            }
            foreach (Behaviour b in BehavioursIn(go))
            {
                if (b.onEnabled) SetEnabled(b, false);
                if (b.awoken) Send(b, "OnDestroy");
            }
            go.transform.SetParent(null, false);
            foreach (GameObject g in Tree(go).ToList())
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            roots.Remove(go);
        }

        /// <summary>Destroys the scene's objects, then builds the next one.</summary>
        internal static void Load(Action builder)
        {
            foreach (GameObject root in roots.ToList()) DestroyNow(root);
            roots.Clear();
            coroutines.Clear();
            destroys.Clear();
            Physics.Clear();
            holding++;
            try { builder(); }
            finally { holding--; }
            foreach (GameObject root in roots.ToList()) Wake(root);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// A fixed 1/60 s, unlike Unity, which measures each frame.
        /// </summary>
        public static float unscaledDeltaTime => 1f / 60f;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>
        /// Prints no stack trace, unlike Unity.
        /// </summary>
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message);
    }

    public static class Application
    {
        public static bool isPlaying => true;
        public static event Action quitting;
        /// <summary>
        /// Only raises quitting and keeps running, unlike Unity, whose Quit closes the player.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1920 by 1080, unlike Unity, which reports the actual screen.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Random
    {
        static System.Random random = new System.Random(0);
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive)
            => maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
        /// <summary>
        /// Never returns the maximum, since NextDouble stays below 1; Unity's float Range can
        /// return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive)
            => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public GameObject[] GetRootGameObjects() => Engine.roots.Where(g => g.live).ToArray();
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active, pending;

        /// <summary>Adds a scene to the build, with the code that lays out its objects.</summary>
        public static void AddScene(string name, Action builder) => builders[name] = builder;

        public static Scene GetActiveScene() => new Scene { name = active };

        // The load happens at the end of the frame.
        public static void LoadScene(string name)
        {
            if (builders.ContainsKey(name)) pending = name;
            else Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            active = pending;
            pending = null;
            Engine.Load(builders[active]);
        }
    }
}
