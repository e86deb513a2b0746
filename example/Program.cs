// The example's host: does the engine's part for the game's scripts. It starts at "MainMenu" as
// the game does, then reads commands from standard input, one a line, and prints after each what
// changed on screen and in the saved preferences.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>Arguments: [prefs file] [--offline] [--no-ads].</summary>
    public static void Main(string[] args)
    {
        // The first argument not starting with "--" names the prefs file, so the flags may come in
        // any order; with no such argument, "game.prefs" is used.
        Engine.PrefsFile = args.FirstOrDefault(a => !a.StartsWith("--")) ?? "game.prefs";
        Engine.Online = !args.Contains("--offline");
        AdsManager.Instance.Ready = !args.Contains("--no-ads");
        // Builders must be registered before the first load, or LoadScene only reports that the
        // scene is not in the build.
        Scenes.Register();
        Do("load MainMenu");
        Console.Write(string.Join("", Screen().Select(l => l + "\n")));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "" || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            List<string> before = Screen().Concat(Prefs()).ToList();
            // Bad input, such as a missing word, an unknown key name or a number that won't parse,
            // throws here and is printed instead of ending the loop.
            try { Do(line); }
            catch (Exception e) { Console.WriteLine("  can't do that: " + e.Message); }
            List<string> after = Screen().Concat(Prefs()).ToList();
            // after[0] is always the scene line. When it changes, for example from "scene:
            // MainMenu" to "scene: CarSelection", only the pref lines are kept from before, so the
            // whole new screen prints and the old scene's objects are not listed as gone.
            if (after[0] != before[0]) before = before.Where(b => b.StartsWith("pref ")).ToList();
            foreach (string changed in after.Except(before)) Console.WriteLine("  " + changed);
            // A line counts as gone only when no line after the command shares its key, so an
            // object whose description changed is printed once, not also reported as gone.
            foreach (string gone in before.Where(b => !after.Any(a => Key(a) == Key(b)))) Console.WriteLine("  gone: " + Key(gone));
        }
    }

    static string Key(string line) { return line.Split(':')[0]; }

    /// <summary>Runs one command.</summary>
    public static void Do(string line)
    {
        // Main skips blank lines, so words[0] exists there; a command missing a later word throws
        // IndexOutOfRangeException.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "load":
                Engine.LoadScene(words[1]);
                Engine.Frame();
                break;
            case "call":
                // The words after the method name are its arguments, so "call MainMenu btnLevel 3"
                // calls btnLevel(3) on the object named MainMenu.
                Call(Lookup(words[1]), words[2], words.Skip(3).ToArray());
                Frame();
                break;
            case "key":
                Engine.Press(Enum.Parse<KeyCode>(words[1], true));
                break;
            case "trigger":
                Engine.Trigger(Lookup(words[1]), Lookup(words[2]));
                Frame();
                break;
            case "wait":
                // Invariant culture makes "0.5" parse on any machine. Run rounds seconds over the
                // 0.02 step, so "wait 1" runs 50 frames, "wait 0.03" runs 2 and "wait 0.01" runs
                // none.
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                foreach (string shown in words.Length > 1 ? new[] { Describe(Lookup(words[1])) } : Screen()) Console.WriteLine(shown);
                break;
            case "prefs":
                foreach (string pref in Prefs()) Console.WriteLine(pref);
                break;
            default:
                Console.WriteLine("commands: load SCENE | call OBJECT METHOD [ARG...] | key KEY | trigger OBJECT OTHER | wait SECONDS | show [OBJECT] | prefs");
                break;
        }
    }

    /// <summary>Runs a frame, and one more when a scene loaded at its end, so that the new scene
    /// has started before it is shown.</summary>
    static void Frame()
    {
        if (Engine.Frame()) Engine.Frame();
    }

    /// <summary>An active object by name, else by tag, else an inactive one by name.</summary>
    public static GameObject Lookup(string name)
    {
        // Gives null when nothing matches, and the command then throws and Main prints it. The
        // inactive fallback lets commands reach hidden objects such as LevelPanel, which is built
        // inactive.
        return GameObject.Find(name) ?? GameObject.FindGameObjectWithTag(name) ?? Engine.SceneObjects().FirstOrDefault(g => g.name == name);
    }

    static void Call(GameObject target, string method, string[] args)
    {
        foreach (Component component in target.GetComponents<Component>())
        {
            // Components are searched in the order they were added, and only public methods are
            // seen. The first method matching both name and argument count wins, whatever its
            // parameter types.
            MethodInfo found = component.GetType().GetMethods().FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
            if (found == null) continue;
            // Each word is converted to its parameter's type, so "3" becomes int 3; a word that
            // can't be converted throws before anything is invoked.
            object[] values = found.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            // An exception inside the called method goes through Engine.Report, which records it
            // in Engine.Errors and prints it, instead of failing the command.
            try { found.Invoke(component, values); }
            catch (TargetInvocationException e) { Engine.Report(e.InnerException); }
            return;
        }
        Console.WriteLine("no public method " + method + " with " + args.Length + " arguments on " + target.name);
    }

    static IEnumerable<string> Screen()
    {
        // This line must stay first, because Main compares the first lines to notice a scene
        // change.
        yield return "scene: " + Application.loadedLevelName;
        yield return "time scale: " + Time.timeScale;
        foreach (GameObject go in Engine.SceneObjects().Where(g => g.activeInHierarchy)) yield return Describe(go);
    }

    static IEnumerable<string> Prefs()
    {
        return Engine.Prefs.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => "pref " + p.Key + ": " + p.Value);
    }

    static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

    /// <summary>
    /// The bool conversion is false both for null and for destroyed objects, so both print
    /// "nothing".
    /// </summary>
    static string Name(UnityEngine.Object o) { return o ? o.name : "nothing"; }

    static string OnOff(bool on) { return on ? "on" : "off"; }

    /// <summary>What an object shows: its path, then texts, images, buttons, canvases, cars and cameras.</summary>
    static string Describe(GameObject go)
    {
        List<string> parts = new List<string>();
        if (!go.activeInHierarchy) parts.Add("hidden");
        // Each component is described by the first case its type matches; component types with no
        // case add nothing.
        foreach (Component c in go.GetComponents<Component>())
            switch (c)
            {
                case Text text: parts.Add("text \"" + text.text.Replace("\n", "\\n") + "\""); break;
                case Image image: parts.Add("image " + OnOff(image.enabled) + (image.fillAmount != 1 ? " fill " + image.fillAmount : "")); break;
                case Button button: parts.Add("button " + OnOff(button.enabled)); break;
                case Canvas canvas: parts.Add("canvas " + OnOff(canvas.enabled)); break;
                case RCC_CarControllerV3 driver: parts.Add("driver " + OnOff(driver.enabled)); break;
                case RCC_AICarController ai: parts.Add("AI driver " + OnOff(ai.enabled)); break;
                case Rigidbody body: parts.Add(body.isKinematic ? "kinematic" : "free"); break;
                case TextMesh mesh: parts.Add("label \"" + mesh.text + "\""); break;
                case AudioSource audio: if (audio.clip) parts.Add("plays " + audio.clip.name + (audio.mute ? " muted" : "") + " at volume " + audio.volume); break;
                case RCC_Camera camera: parts.Add("follows " + Name(camera.playerCar) + " " + camera.cameraMode); break;
                case RCC_FixedCamera fixedCamera: parts.Add("watches " + Name(fixedCamera.currentCar)); break;
                case RCC_CameraOrbit orbit: parts.Add("orbits " + Name(orbit.target)); break;
                case WheelCollider wheel: parts.Add("damping " + wheel.wheelDampingRate); break;
                case Collider collider: parts.Add("collider " + OnOff(collider.enabled)); break;
                case MeshRenderer renderer: parts.Add("renderer " + OnOff(renderer.enabled)); break;
                case Rotator rotator: if (rotator.enabled) parts.Add("spinning, at " + go.transform.rotation.eulerAngles.y.ToString("0") + " degrees"); break;
            }
        if (go.transform.position.x != 0 || go.transform.position.y != 0 || go.transform.position.z != 0) parts.Add("at " + go.transform.position);
        if (go.transform.localScale.x == 0) parts.Add("shrunk to nothing");
        // For example, "LevelPanel/3: hidden, button off".
        return Path(go.transform) + ": " + string.Join(", ", parts);
    }
}
