// Stand-in for the game engine's host loop (the part of the engine that runs the scripts): it
// builds scenes through builders registered by name, wakes and starts behaviours, runs frames
// with a fixed step, resumes coroutines, and passes in key presses and trigger contacts. The
// example and the tests drive it; nothing is rendered and no physics runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Game time of one frame at a time scale of 1.</summary>
        public const float Step = 0.02f;
        /// <summary>Scene builders by scene name, registered by the host.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        /// <summary>What the scripts reported as errors, as the engine's console would show them.</summary>
        public static readonly List<string> Errors = new List<string>();
        public static bool Online = true;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<GameObject, double> doomed = new Dictionary<GameObject, double>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static bool building;
        static string pendingScene;
        static double scaledClock, realClock;
        static int frame;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double until;
            public bool timed, real;
            public int frame;
        }

        public static string PrefsFile { get { return PlayerPrefs.file; } set { PlayerPrefs.Open(value); } }
        public static IReadOnlyDictionary<string, object> Prefs { get { return PlayerPrefs.values; } }

        /// <summary>Every object of the loaded scene, parents before children, active or not.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            return roots.ToList().SelectMany(Tree);
        }

        static IEnumerable<GameObject> Tree(GameObject root)
        {
            return new[] { root }.Concat(root.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));
        }

        /// <summary>Turns a laid-out object into an asset: it leaves the scene until instantiated.</summary>
        public static GameObject Prefab(GameObject go)
        {
            roots.Remove(go);
            return go;
        }

        /// <summary>Ends every object and routine, kept ones too, and restores the time scale.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToList()) Destroy(root);
            routines.Clear();
            doomed.Clear();
            keys.Clear();
            Errors.Clear();
            pendingScene = null;
            Online = true;
            Time.timeScale = 1;
        }

        public static void LoadScene(string name)
        {
            Action build;
            if (!Scenes.TryGetValue(name, out build))
            {
                Report("Scene '" + name + "' couldn't be loaded: it is not in the build");
                return;
            }
            foreach (GameObject root in roots.ToList())
                if (!root.keep) Destroy(root);
            Application.loadedLevelName = name;
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (GameObject root in roots.ToList()) Wake(root);
        }

        internal static void RequestLoad(string name) { pendingScene = name; }

        /// <summary>Runs one frame; true when a scene was loaded at its end.</summary>
        public static bool Frame()
        {
            frame++;
            Time.deltaTime = Step * Time.timeScale;
            scaledClock += Time.deltaTime;
            realClock += Step;
            List<MonoBehaviour> behaviours = SceneObjects().SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in behaviours)
                if (Live(b) && b.awoken && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            foreach (MonoBehaviour b in behaviours)
                if (Live(b) && b.started) Send(b, "Update");
            foreach (Routine r in routines.ToList())
                if (routines.Contains(r) && (r.timed ? (r.real ? realClock : scaledClock) + 1e-4 >= r.until : frame > r.frame))
                    Advance(r);
            foreach (KeyValuePair<GameObject, double> d in doomed.Where(d => scaledClock + 1e-4 >= d.Value).ToList())
            {
                doomed.Remove(d.Key);
                if (d.Key) Destroy(d.Key);
            }
            keys.Clear();
            if (pendingScene == null) return false;
            string scene = pendingScene;
            pendingScene = null;
            LoadScene(scene);
            return true;
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Step); i++) Frame();
        }

        /// <summary>Holds the key down for the next frame and runs it.</summary>
        public static void Press(KeyCode key)
        {
            keys.Add(key);
            Frame();
        }

        internal static bool IsDown(KeyCode key) { return keys.Contains(key); }

        /// <summary>Tells obj's behaviours that it entered the trigger of other's collider.</summary>
        public static void Trigger(GameObject obj, GameObject other)
        {
            foreach (MonoBehaviour b in obj.GetComponents<MonoBehaviour>())
                Send(b, "OnTriggerEnter", other.GetComponent<Collider>());
        }

        static bool Live(MonoBehaviour b) { return b.enabled && !b.gameObject.destroyed && b.gameObject.activeInHierarchy; }

        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return;
            try { method.Invoke(b, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        public static void Report(object error)
        {
            Exception e = error as Exception;
            string text = e == null ? error.ToString() : e.GetType().Name + ": " + e.Message + " " + e.StackTrace.Split('\n')[0].Trim();
            Errors.Add(text);
            Console.WriteLine("Error: " + text);
        }

        /// <summary>Calls Awake on the behaviours of an active scene object and its children that
        /// have not woken yet. While a scene is being built this waits for the whole scene.</summary>
        internal static void Wake(GameObject go)
        {
            if (building || !go.activeInHierarchy || !roots.Contains(Root(go))) return;
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
            foreach (Transform child in go.transform.children.ToList()) Wake(child.gameObject);
        }

        static GameObject Root(GameObject go)
        {
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            return go;
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name);
            copy.tag = original.tag;
            copy.activeSelfValue = original.activeSelfValue;
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.localScale = original.transform.localScale;
            if (parent != null) copy.transform.parent = parent;
            foreach (Component c in original.components)
            {
                Component component = (Component)c.Copy();
                component.gameObject = copy;
                MonoBehaviour b = component as MonoBehaviour;
                if (b != null) b.awoken = b.started = false;
                copy.components.Add(component);
            }
            foreach (Transform child in original.transform.children.ToList()) Clone(child.gameObject, copy.transform);
            return copy;
        }

        internal static void Destroy(GameObject go)
        {
            foreach (GameObject g in Tree(go).ToList())
            {
                g.destroyed = true;
                routines.RemoveAll(r => r.owner.gameObject == g);
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            else roots.Remove(go);
        }

        internal static void DestroyAfter(GameObject go, float seconds) { doomed[go] = scaledClock + seconds; }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Advance(r);
        }

        internal static void StopRoutines(MonoBehaviour owner) { routines.RemoveAll(r => r.owner == owner); }

        static void Advance(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            WaitForSeconds scaled = r.body.Current as WaitForSeconds;
            WaitForSecondsRealtime real = r.body.Current as WaitForSecondsRealtime;
            r.timed = scaled != null || real != null;
            r.real = real != null;
            r.until = scaled != null ? scaledClock + scaled.seconds : real != null ? realClock + real.seconds : 0;
            r.frame = frame;
        }
    }
}
