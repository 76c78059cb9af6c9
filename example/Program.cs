// The host's part: what the Unity player does when it starts the game (README).
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Root paths created by BuildSky; a leading slash makes Find search from the scene root. Main
    /// counts how many of them exist once the sky is up.
    /// </summary>
    static readonly string[] skyObjects = { "/SkyViewer", "/Selection", "/Interface", "/Sky/Solar", "/HudCamera", "/FlareCamera", "/InfoViewer", "/CamerasEffectsManager", "/RealityPlane" };

    public static int Main(string[] args)
    {
        // Setup must run first, because it registers the scenes and prefabs that StartGame's
        // loading needs.
        GameHost.Setup();
        EngineHost.EchoLog = true;
        GameHost.StartGame();
        bool up = GameHost.RunUntilSkyUp(300, delegate
        {
            // Progress is the bar's x scale over the screen width. For example, a scale of 640 on
            // the 1280-wide default screen prints 50%.
            var bar = GameObject.Find("LoadingIndicator");
            if (bar != null)
                Console.WriteLine("[host] frame " + Time.frameCount + ": loading bar " + Mathf.RoundToInt(100 * bar.transform.localScale.x / Screen.width) + "%");
        });
        if (!up)
        {
            Console.WriteLine("[host] the sky did not come up");
            // Returns exit code 1 when loading did not end within 300 frames or /Interface is
            // missing.
            return 1;
        }
        var present = skyObjects.Where(p => GameObject.Find(p) != null).Count();
        Console.WriteLine("[host] frame " + Time.frameCount + ": sky up (" + present + "/" + skyObjects.Length + " scene objects), loading screen closed: RunApplication.IsActive()="
            + RunApplication.IsActive() + ", loading camera active=" + LoadingCameraActive());
        // Runs 30 more frames and prints the time after every 10.
        for (int i = 0; i < 3; i++)
        {
            EngineHost.RunFrames(10);
            Console.WriteLine("[host] frame " + Time.frameCount + ": t=" + Time.time.ToString("0.00") + "s");
        }
        return 0;
    }

    static bool LoadingCameraActive()
    {
        return UnityEngine.Object.FindObjectOfType<LoadingCamera>() != null;
    }
}
