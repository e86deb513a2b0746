// Stand-in for the ad service (AdsManager, reached through Singleton<T>): no ad network. An ad is
// ready unless the host or a test sets Ready to false, and showing one reports it watched.
using System;
using System.Collections.Generic;

public class Singleton<T> where T : new()
{
    static T instance;

    public static T Instance { get { return instance == null ? instance = new T() : instance; } }
}

public class AdsManager : Singleton<AdsManager>
{
    public enum AdType { REWARDED_VIDEO, INTERSTATIAL }

    public bool Ready = true;
    /// <summary>The ads shown so far, in order.</summary>
    public readonly List<AdType> Shown = new List<AdType>();

    public bool IsAdAvailable(AdType type) { return Ready; }

    public void ShowAd(AdType type, Action<bool> result)
    {
        Shown.Add(type);
        Console.WriteLine("[ad shown: " + type + "]");
        result(true);
    }
}
