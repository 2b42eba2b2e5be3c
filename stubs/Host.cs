// Stand-in for the Unity player loop: the host (a test or the example program) calls Host.Frame() to run one
// frame of 0.02 s: pending Starts, FixedUpdate, physics, Update, tweens, LateUpdate, due Invokes, destroys.
// Script messages are found by reflection, as Unity does. Also holds Time, Input, Application, Debug, Screen
// and AudioListener, whose values the host sets or reads. Not Unity; written from the game's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal struct Pending
        {
            public float time; public Object target; public string method;
            public Pending(float time, Object target, string method = null) { this.time = time; this.target = target; this.method = method; }
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static List<Pending> invokes = new List<Pending>();
        internal static List<Pending> destroys = new List<Pending>();
        internal static bool buildingTemplate;

        /// <summary>Where Debug.Log writes; null keeps quiet.</summary>
        public static TextWriter Log = Console.Out;
        /// <summary>Exceptions thrown by scripts, logged and counted as Unity's console does.</summary>
        public static List<string> Errors = new List<string>();

        /// <summary>Clears every object, timer and input, for a fresh scene.</summary>
        public static void Reset()
        {
            objects.Clear(); scripts.Clear(); invokes.Clear(); destroys.Clear(); Errors.Clear();
            Physics.Reset();
            Resources.cache.Clear();
            Time.time = 0; Time.frameCount = 0;
            Input.Reset();
            XboxCtrlrInput.XCI.Reset();
            LeanTween.Reset();
            Application.quitRequested = false;
            Screen.fullScreen = true;
            AudioListener.volume = 1f;
            Random.rng = new System.Random(1);
        }

        /// <summary>Every live object that is active in the hierarchy.</summary>
        public static IEnumerable<GameObject> ActiveObjects()
        {
            return objects.Where(o => !o.destroyed && o.activeInHierarchy).ToList();
        }

        internal static void Register(GameObject go)
        {
            go.live = true;
            objects.Add(go);
            foreach (Component c in go.components) RegisterComponent(c);
        }

        internal static void RegisterComponent(Component c)
        {
            if (c is MonoBehaviour) scripts.Add((MonoBehaviour)c);
            Physics.Register(c);
        }

        internal static void AwakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList()) AwakeComponent(c);
            foreach (Transform child in go.transform.children.ToList()) AwakeTree(child.gameObject);
        }

        internal static void AwakeComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Send(mb, "Awake");
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Find(Type type, string name)
        {
            MethodInfo m;
            if (!methods.TryGetValue((type, name), out m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[(type, name)] = m;
            }
            return m;
        }

        /// <summary>Calls a script message if the script has it; an exception is logged, as Unity does.</summary>
        internal static void Send(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return;
            try
            {
                m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                string text = e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + mb.GetType().Name + "." + name
                    + "\n" + e.InnerException.StackTrace;
                Errors.Add(text);
                if (Log != null) Log.WriteLine("Exception: " + text);
            }
        }

        /// <summary>Sends a message to every script on the object, enabled or not (as Unity does for contacts).</summary>
        internal static void SendToObject(GameObject go, string name, object arg)
        {
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour && !c.destroyed) Send((MonoBehaviour)c, name, arg);
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in scripts.ToList())
                if (mb.started && Runs(mb)) Send(mb, message);
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            Input.BeginFrame();
            XboxCtrlrInput.XCI.BeginFrame();
            foreach (MonoBehaviour mb in scripts.ToList())
            {
                if (!mb.started && mb.awoken && Runs(mb))
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            Each("FixedUpdate");
            Physics.Step();
            Each("Update");
            LeanTween.update();
            Each("LateUpdate");

            foreach (Pending p in invokes.Where(p => p.time <= Time.time + 1e-4f).ToList())
            {
                invokes.Remove(p);
                if (!p.target.destroyed) Send((MonoBehaviour)p.target, p.method);
            }
            foreach (Pending p in destroys.Where(p => p.time <= Time.time + 1e-4f).ToList())
            {
                destroys.Remove(p);
                DestroyNow(p.target);
            }
            Input.EndFrame();
            Time.time += Time.deltaTime;
            Time.frameCount++;
        }

        /// <summary>Runs frames until the count is reached or the game quits.</summary>
        public static void Frames(int count)
        {
            for (int i = 0; i < count && !Application.quitRequested; i++) Frame();
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject)
            {
                GameObject go = (GameObject)obj;
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                go.transform.parentT = null;
                MarkDestroyed(go);
            }
            else if (obj is Component)
            {
                Component c = (Component)obj;
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                Unregister(c);
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) { c.destroyed = true; Unregister(c); }
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        static void Unregister(Component c)
        {
            if (c is MonoBehaviour) scripts.Remove((MonoBehaviour)c);
            Physics.Unregister(c);
            invokes.RemoveAll(p => p.target == (Object)c);
        }
    }

    public static class Time
    {
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time;
        public static int frameCount;
    }

    public enum KeyCode { Space, Escape }

    /// <summary>Named axes, buttons and keys that the host sets: an axis holds its value, a press lasts one frame.</summary>
    public static class Input
    {
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> queued = new HashSet<string>();
        static HashSet<string> down = new HashSet<string>();

        internal static void Reset() { axes.Clear(); queued.Clear(); down.Clear(); }
        internal static void BeginFrame() { down = queued; queued = new HashSet<string>(); }
        internal static void EndFrame() { down.Clear(); }

        /// <summary>Host: holds an axis at a value until set again.</summary>
        public static void SetAxis(string name, float value) { axes[name] = value; }
        /// <summary>Host: a button or key ("Cut", "space", "escape") is down during the next frame.</summary>
        public static void Press(string name) { queued.Add(name.ToLowerInvariant()); }

        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
        public static bool GetButtonDown(string name) { return down.Contains(name.ToLowerInvariant()); }
        public static bool GetKeyDown(string key) { return down.Contains(key.ToLowerInvariant()); }
        public static bool GetKeyDown(KeyCode key) { return GetKeyDown(key.ToString()); }
        public static bool GetKey(string key) { return GetKeyDown(key); }
    }

    public static class Application
    {
        /// <summary>Set by Quit; the host stops when it sees it.</summary>
        public static bool quitRequested;
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static void Quit() { quitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { if (Host.Log != null) Host.Log.WriteLine(message); }
    }

    public static class Screen
    {
        public static bool fullScreen = true;
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
