// The host's part: the scenes, prefabs and placeholder art that the Unity player would hold.
using System;
using System.Reflection;
using Evrerel.StarWalk;
using SkyDataServer;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public static partial class GameHost
{
	/// <summary>
	/// Created by the first Setup call and kept across later ones, so only one content server runs
	/// per process.
	/// </summary>
	public static ContentServer Server;

	/// <summary>
	/// These are partial methods. Under C#'s rules, a partial method that no part implements is
	/// dropped together with its calls.
	/// </summary>
	static partial void RegisterSkyAssets();
	static partial void RegisterInfoAssets();
	static partial void BuildSkyExtras(GameObject skyRoot);
	static partial void BuildGallery(GameObject interfaceObject);

	/// <summary>
	/// Must run before StartGame. It resets the engine host and registers the scenes, assets and
	/// prefabs the game loads. The default 320 dpi makes Utils.PixelScale(1) equal to 2.
	/// </summary>
	public static void Setup(int width = 1280, int height = 720, float dpi = 320)
	{
		EngineHost.Reset();
		EngineHost.SetScreen(width, height, dpi);
		if (Server == null)
		{
			Server = ContentServer.Start();
			Server.UseAsProxy();
		}
		// Both scene names build the same tree.
		EngineHost.RegisterScene("Sky", BuildSky);
		EngineHost.RegisterScene("SkyLive", BuildSky);
		EngineHost.RegisterAsset("Materials/SimpleColored", new Material(Shader.Find("Simple/Colored")));
		EngineHost.RegisterPrefab("LoadingScreen/LoadingCamera", BuildLoadingCamera);
		EngineHost.RegisterPrefab("Prefabs/Constellation", BuildConstellationPrefab);
		var dsoMaterial = NewMaterial("Sky/DSO");
		// Both DSO prefabs share the one material created above; each build does not make its own.
		EngineHost.RegisterPrefab("Prefabs/DSODefault", delegate { return BuildDsoPrefab("DSODefault", dsoMaterial); });
		EngineHost.RegisterPrefab("Prefabs/DSO", delegate { return BuildDsoPrefab("DSO", dsoMaterial); });
		RegisterSkyAssets();
		RegisterInfoAssets();
	}

	public static GameObject StartGame()
	{
		// RunApplication gets its own GameObject. RunUntilSkyUp treats the disappearance of that
		// object as the end of loading.
		return new GameObject("RunApplication", typeof(RunApplication));
	}

	// Frames until the loading screen has closed (its object destroyed) with the sky scene present.
	public static bool RunUntilSkyUp(int maxFrames = 300, Action afterFrame = null)
	{
		EngineHost.RunUntil(delegate
		{
			// The callback is skipped before the first frame has been counted.
			if (afterFrame != null && Time.frameCount > 0)
				afterFrame();
			return GameObject.Find("RunApplication") == null;
		}, maxFrames);
		// The condition is checked again because RunUntil also stops after maxFrames. The result
		// is true only if loading ended and /Interface exists.
		return GameObject.Find("RunApplication") == null && GameObject.Find("/Interface") != null;
	}

	// A blank texture registered as placeholder art under path.
	public static Texture2D Blank(string path, int width = 4, int height = 4)
	{
		// The texture defaults to 4x4 and is named after its registration path.
		var t = new Texture2D(width, height) { name = path };
		EngineHost.RegisterAsset(path, t);
		return t;
	}

	public static GameObject Make(string name, Transform parent, params Type[] components)
	{
		var g = new GameObject(name);
		if (parent != null)
			g.transform.parent = parent;
		foreach (Type t in components)
			g.AddComponent(t);
		return g;
	}

	static Camera MakeCamera(string name, Transform parent, float depth)
	{
		var c = Make(name, parent, typeof(Camera)).GetComponent<Camera>();
		c.depth = depth;
		return c;
	}

	static Material NewMaterial(string shader)
	{
		return new Material(Shader.Find(shader));
	}

	public static void BuildSky()
	{
		// Components whose Awake reads the tree come after it, so BuildSky also works outside a scene load.
		var skyViewer = Make("SkyViewer", null);
		var mainCamera = MakeCamera("MainCamera", skyViewer.transform, 0);
		skyViewer.AddComponent<SkyViewerScript>();
		Make("Selection", null, typeof(SelectionScript));

		var sky = Make("Sky", null);
		Make("Solar", sky.transform, typeof(SolarScript));
		var constellations = Make("Constellations", sky.transform);
		UnityEngine.Object prefab;
		// Setup registers this prefab. If it is missing, TryGetAsset leaves null and the script
		// gets a null prefab.
		EngineHost.TryGetAsset("Prefabs/Constellation", out prefab);
		var constellationsScript = constellations.AddComponent<ConstellationsScript>();
		constellationsScript.prefab = (GameObject)prefab;
		constellationsScript.mainCamera = mainCamera;
		Make("DSO", sky.transform, typeof(DSOScript));

		// Camera depths used here: effects -10, reality -1, main 0, flare 1, HUD 2, info 3. Unity
		// draws lower depths first.
		var hudCamera = MakeCamera("HudCamera", null, 2);
		MakeCamera("FlareCamera", null, 1);

		var effects = Make("CamerasEffectsManager", null, typeof(Camera), typeof(BloomOptimized), typeof(Tonemapping), typeof(BlurOptimized));
		// A cullingMask of 0 means this camera draws no layer of its own.
		effects.GetComponent<Camera>().cullingMask = 0;
		effects.GetComponent<Camera>().depth = -10;
		// The manager runs the three effects itself, so the engine does not run them on its camera.
		effects.GetComponent<BloomOptimized>().enabled = false;
		effects.GetComponent<Tonemapping>().enabled = false;
		effects.GetComponent<BlurOptimized>().enabled = false;
		var effectsManager = effects.AddComponent<CamerasEffectsManager>();
		effectsManager.simpleMat = NewMaterial("Simple/Texture");
		// The cameras drawn behind the interface (blurred there); InfoViewer removes and re-adds the HUD camera.
		effectsManager.mainCameras.Add(hudCamera);
		// The HUD camera is added first, so it comes before the main camera in the list.
		effectsManager.mainCameras.Add(mainCamera);

		var infoViewerObject = Make("InfoViewer", null);
		var infoCamera = MakeCamera("InfoCamera", infoViewerObject.transform, 3);
		// The star models switch the glow on and off.
		infoCamera.gameObject.AddComponent<SunSurfaceEffect>().enabled = false;
		var infoLight = Make("InfoLight", infoViewerObject.transform);
		infoLight.layer = LayerMask.NameToLayer("Info");
		infoLight.SetActive(false);
		var infoViewer = infoViewerObject.AddComponent<InfoViewer>();
		infoViewer.infoCamera = infoCamera;
		infoViewer.infoLight = infoLight;

		var realityCamera = MakeCamera("RealityCamera", null, -1);
		realityCamera.orthographic = true;
		// The reality camera starts inactive. Only RealityPlane holds a reference to it.
		realityCamera.gameObject.SetActive(false);
		var realityPlane = Make("RealityPlane", null, typeof(MeshFilter), typeof(MeshRenderer)).AddComponent<RealityPlane>();
		realityPlane.realityCamera = realityCamera;

		var interfaceObject = Make("Interface", null);
		interfaceObject.AddComponent<InterfaceScript>().realityPlane = realityPlane;
		// The interface object exists before BuildGallery, so the gallery can be parented under
		// it. BuildSkyExtras receives the Sky root.
		BuildGallery(interfaceObject);
		BuildSkyExtras(sky);
	}

	static GameObject BuildLoadingCamera()
	{
		var g = new GameObject("LoadingCamera", typeof(Camera));
		g.GetComponent<Camera>().orthographic = true;
		var message = Make("Message", g.transform);
		var text = message.AddComponent<SpriteText>();
		g.AddComponent<LoadingCamera>().message = text;
		return g;
	}

	static GameObject BuildConstellationPrefab()
	{
		var g = new GameObject("Constellation");
		var lines = Make("Lines", g.transform, typeof(MeshFilter), typeof(MeshRenderer));
		// Each prefab build creates new line and image materials, unlike the DSO prefabs, which
		// share one.
		lines.GetComponent<MeshRenderer>().sharedMaterial = NewMaterial("Sky/ConstellationLines");
		lines.SetActive(false);
		var image = Make("Image", g.transform, typeof(MeshFilter), typeof(MeshRenderer));
		image.GetComponent<MeshRenderer>().sharedMaterial = NewMaterial("Sky/ConstellationImage");
		image.SetActive(false);
		var c = g.AddComponent<ConstellationGameObject>();
		c.lines = lines;
		c.image = image;
		return g;
	}

	static GameObject BuildDsoPrefab(string name, Material material)
	{
		var g = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer));
		var r = g.GetComponent<MeshRenderer>();
		r.sharedMaterial = material;
		var d = g.AddComponent<DeepSpaceGameObject>();
		// thisRenderer is a non-public field. If it is renamed, GetField returns null and SetValue
		// throws.
		typeof(DeepSpaceGameObject).GetField("thisRenderer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(d, r);
		return g;
	}
}
