// Stand-in for the game engine's value types, clocks, settings store, scene loading calls and the
// components the scripts touch (UnityEngine): only the members the scripts call. Art and sound
// are plain placeholders; nothing is drawn, played or simulated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    /// <summary>A rotation kept as Euler angles; no rotation maths is done here.</summary>
    public struct Quaternion
    {
        /// <summary>
        /// Euler angles are kept exactly as passed to Euler. Unity's Quaternion instead holds x, y,
        /// z and w, and computes eulerAngles from them in the 0 to 360 range.
        /// </summary>
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(x, y, z) }; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>A whole number from min up to, but not including, max.</summary>
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }

        public static int Max(int a, int b) { return Math.Max(a, b); }
    }

    /// <summary>Saved settings, kept in a plain text file (key, type, value a line) at Engine.PrefsFile.</summary>
    public static class PlayerPrefs
    {
        internal static string file;
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal static void Open(string path)
        {
            file = path;
            values.Clear();
            if (!File.Exists(path)) return;
            foreach (string[] f in File.ReadAllLines(path).Select(l => l.Split('\t')).Where(f => f.Length == 3))
                values[f[0]] = f[1] == "int" ? (object)int.Parse(f[2]) : f[2];
        }

        static void Save(string key, object value)
        {
            values[key] = value;
            // Every set rewrites the whole file at once. Unity keeps changes in memory until
            // PlayerPrefs.Save or the application quits.
            if (file != null)
                File.WriteAllLines(file, values.Select(v => v.Key + "\t" + (v.Value is int ? "int" : "string") + "\t" + v.Value));
        }

        public static int GetInt(string key) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : 0; }

        public static void SetInt(string key, int value) { Save(key, value); }

        public static string GetString(string key) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : ""; }

        public static void SetString(string key, string value) { Save(key, value ?? ""); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public class AsyncOperation { }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";

        public static NetworkReachability internetReachability
        {
            get { return Engine.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        /// <summary>Replaces the scene at the end of the frame.</summary>
        public static void LoadLevel(string name) { Engine.RequestLoad(name); }

        /// <summary>
        /// Loads just as LoadLevel does and returns an empty operation with no progress or isDone,
        /// unlike Unity's load in the background.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(string name)
        {
            Engine.RequestLoad(name);
            return new AsyncOperation();
        }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.IsDown(key); }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float volume = 1;
        /// <summary>Nothing is heard here.</summary>
        public void Play() { }
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider { }

    public class WheelCollider : Collider
    {
        public float wheelDampingRate = 0.25f;
    }

    public class MeshRenderer : Behaviour { }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class Canvas : Behaviour { }
}
