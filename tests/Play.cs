using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine is one global state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene of the example on fresh preferences and plays it through the
/// example's own commands.</summary>
static class Play
{
    static readonly string prefsFile = Path.GetTempFileName();

    public static void Start(string scene, params (string key, object value)[] prefs)
    {
        Engine.Reset();
        File.Delete(prefsFile);
        Engine.PrefsFile = prefsFile;
        foreach ((string key, object value) in prefs)
            if (value is int) PlayerPrefs.SetInt(key, (int)value); else PlayerPrefs.SetString(key, (string)value);
        AdsManager.Instance.Ready = true;
        AdsManager.Instance.Shown.Clear();
        Scenes.Register();
        Do("load " + scene);
    }

    /// <summary>A race level with the rating panel answered before.</summary>
    public static void Race(int level, params (string key, object value)[] prefs)
    {
        Start(level.ToString(), prefs.Append(("ShowAgain", "No")).ToArray());
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands) Host.Do(command);
        Assert.Empty(Engine.Errors);
    }

    public static GameObject Obj(string name) { return Host.Lookup(name); }

    public static bool Shown(string name) { return Obj(name).activeInHierarchy; }

    public static string Text(string name) { return Obj(name).GetComponent<Text>().text; }

    public static bool Icon(string name) { return Obj(name).transform.GetChild(0).GetComponent<Image>().enabled; }
}
