/*
 * Runs the loading scene: it shows a loading camera and progress indicator, loads the level
 * additively, and destroys itself once enough steps are reported. Start publishes the instance,
 * the first Update counts one step and, after the end of that frame, starts the additive load.
 * CloseScene runs when the step counter reaches stepsCount; it hides the camera, forwards any
 * stored shortcut and destroys the object. A shortcut received before the load starts can switch
 * the level or leave a message for CloseScene to forward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RunApplication : MonoBehaviour {

    /// <summary>
    /// Set in Start and cleared in CloseScene; the static Step and IsActive read it, so both go
    /// inert after close.
    /// </summary>
    private static RunApplication instance = null;

    /// <summary>
    /// With the default of 2 and one Step from Update, one more Step call closes the scene;
    /// AddStepsCount raises the total.
    /// </summary>
    private int stepsCount = 2;
    private int currentStep = 0;

    string levelToLoad = "Sky";
    private LoadingCamera loadingCamera;

    private LoadingIndicator loadIndicator;

    private bool permissionRequested = false;
    private AndroidPermissions.PermissionResult onPermissionResultDelegate;

    private bool loading = false;

    private bool permissionsReady = true;

    void Awake() {

        loadIndicator = new LoadingIndicator(new Color(89f / 255f, 195f / 255f, 89f / 255f, 255f / 255f));

        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.trackAppLaunch();

        // If the prefab is missing, the data directory's files and subfolders are logged for
        // diagnosis and loadingCamera stays null, which CloseScene tolerates.
        var prefab = Resources.Load("LoadingScreen/LoadingCamera");
        GameObject camera = null;
        if (prefab == null) {
            Debug.LogError("LoadingScreen/LoadingCamera prefab is null");
            Debug.LogError("Application.dataPath : " + Application.dataPath);
            Debug.LogError("Utils.persistentDataPath : " + Utils.persistentDataPath);
            var dataDirInfo = new System.IO.DirectoryInfo(Application.dataPath);
            if (dataDirInfo.Exists) {
                var subfiles = dataDirInfo.GetFiles();
                foreach (var file in subfiles) {
                    Debug.LogError("file : " + file.FullName);
                }

                var subdirs = dataDirInfo.GetDirectories();
                foreach (var dir in subdirs) {
                    Debug.LogError("subdir : " + dir.FullName);
                }
            }
        } else {
            camera = (GameObject)Instantiate(prefab);
            camera.transform.parent = null;
            camera.name = "LoadingCamera";
            loadingCamera = camera.GetComponent<LoadingCamera>();
        }

        Screen.autorotateToPortrait              = true;
        Screen.autorotateToPortraitUpsideDown    = true;

        Screen.autorotateToLandscapeLeft         = true;
        Screen.autorotateToLandscapeRight        = true;

        if (Utils.autorotateActive) {
            Screen.orientation = ScreenOrientation.AutoRotation;
        } else {
            Screen.orientation = Screen.orientation;
        }
    }

    public static bool IsActive() {
        return instance != null;
    }

    public void AddStepsCount (int count) {
        stepsCount += count;
    }

    /// <summary>
    /// Does nothing before Start or after close, because instance is null then.
    /// </summary>
    public static void Step() {

        if (instance == null) {
            return;
        }

        instance.currentStep++;
        // Uses >=, so calls past the total cannot skip the close; CloseScene clears instance, so
        // it runs once.
        if (instance.currentStep >= instance.stepsCount) {
            instance.CloseScene();
        }
    }

    private void CloseScene () {

        if (loadingCamera != null) {
            loadingCamera.gameObject.SetActive(false);
        }

        BroadcastShortcut();
        // The object is destroyed before instance is cleared, and OnDestroy then removes the load
        // indicator.
        DestroyImmediate(instance.gameObject);
        instance = null;
    }

    IEnumerator Start() {

        Evrerel.NativeLog.Log("RunApplication Start");

        instance = this;

        Application.backgroundLoadingPriority = ThreadPriority.High;

	    Application.targetFrameRate = 10;
        yield break;
    }

	IEnumerator LoadLevel() {
		Evrerel.NativeLog.Log("RunApplication.LoadLevel: " + levelToLoad);
		loadIndicator.Add();
        // Additive mode keeps this scene loaded alongside the level until CloseScene destroys it.
        AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(levelToLoad, UnityEngine.SceneManagement.LoadSceneMode.Additive);
		while (!async.isDone) {
			loadIndicator.SetProgress(async.progress);
			// Yields once per frame, updating the indicator with the reported progress until the
			// operation completes.
			yield return async.isDone;
		}
		loadIndicator.SetProgress(async.progress);
		loadIndicator.Remove();
	}

	void Update () {

        bool permissionRequestSuccess = true;

        // The loading flag makes this block run on one frame only.
        if (!loading) {

            if (permissionRequestSuccess && permissionsReady) {

                loading = true;

                Step();

                // The load starts at the end of the frame, so levelToLoad is read then and not
                // when Update runs.
                StartCoroutine(Wait(delegate {
                    StartCoroutine(LoadLevel());
                }));
            }
        }
	}

    void OnDestroy () {
        loadIndicator.Remove();
    }

    private IEnumerator Wait(System.Action action, float seconds = 0f) {
        // A zero delay means waiting for the end of the current frame only.
        if (seconds == 0f) {
            yield return new WaitForEndOfFrame();
        } else {
            yield return new WaitForSeconds(seconds);
        }
        action.Raise();
    }

    /// <summary>
    /// Holds a shortcut type for CloseScene to forward; null or empty means nothing is sent.
    /// </summary>
    private string broadcastShortcutMessage;

    private void BroadcastShortcut() {

        if (string.IsNullOrEmpty(broadcastShortcutMessage)) {
            return;
        }

        var g = GameObject.Find("Interface");
        if (g == null) {
            return;
        }

        // Sends to the Interface object and all its children; CloseScene skips the send if that
        // object is absent.
        g.BroadcastMessage("OnShortcutBroadcastCall", broadcastShortcutMessage);
    }

    private void OnShortcutCall(string userInfo) {

        Evrerel.NativeLog.Log("RunApplication.OnShortcutCall" + userInfo);

        try {
            var info = MiniJSON.Json.Deserialize(userInfo) as Dictionary<string, object>;
            if(info == null) {
                Debug.LogError("RunApplication.OnShortcutCall: can't parse userInfo");
                return;
            }

            // A missing key makes the indexer throw, which the catch below logs.
            var type = info["type"] as string;
            if(string.IsNullOrEmpty(type)) {
                Debug.LogError("RunApplication.OnShortcutCall: can't parse type");
                return;
            }

            // Types for other bundles are ignored silently; for example, a type made of this
            // bundle's identifier followed by openskylive switches the level to SkyLive.
            if (!type.StartsWith(Application.bundleIdentifier)) {
                return;
            }

            if (type.EndsWith("openskylive")) {
                levelToLoad = "SkyLive";
            } else {
                broadcastShortcutMessage = type;
            }

        } catch(System.Exception e) {
            Debug.LogError("RunApplication.OnShortcutCall: exeption: " + e.Message);
        }
    }
}
