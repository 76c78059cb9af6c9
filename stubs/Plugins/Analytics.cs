// Stand-ins for the AppsFlyer and Flurry analytics plugins: they log what they are given and send nothing.
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string devKey) { Debug.Log("AppsFlyer.setAppsFlyerKey: " + devKey); }

    public static void trackAppLaunch() { Debug.Log("AppsFlyer.trackAppLaunch"); }
}

public class FlurryAgent
{
    static readonly FlurryAgent instance = new FlurryAgent();

    public static FlurryAgent Instance { get { return instance; } }

    public void logEvent(string eventName) { Debug.Log("FlurryAgent.logEvent: " + eventName); }
}
