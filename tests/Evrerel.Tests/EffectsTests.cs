/*
 * Each test sets the device the program will measure, through SystemInfo and a reflected private
 * cache, then builds the sky with GameHost and runs frames with EngineHost. It then checks what
 * CamerasEffectsManager did: the BLUR_ON keyword, which cameras it took over from the engine
 * (disabled and drawing into its shared rt), and how often each was drawn. The reality-mode tests
 * instead drive InterfaceScript.RealityOpened against host-set webcam devices and permission.
 * Dispose puts the cache back to -1 so that no measured quality leaks into the next test.
 */
using System;
using System.Reflection;
using Evrerel.StarWalk;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

// Blur behind the interface chosen by device quality (CamerasEffectsManager) and reality mode (RealityPlane).
public class EffectsTests : IDisposable
{
	/// <summary>
	/// The static cache that Device writes -1 into; these tests treat -1 as not yet measured.
	/// </summary>
	static readonly FieldInfo quality = typeof(Evrerel.Device).GetField("quality", BindingFlags.NonPublic | BindingFlags.Static);

	public void Dispose() { quality.SetValue(null, -1); }

	// The quality is computed once per program: each test starts from a device not yet measured.
	static void Device(int cores, int memory, int graphics, bool imageEffects = true)
	{
		SystemInfo.processorCount = cores;
		SystemInfo.systemMemorySize = memory;
		SystemInfo.graphicsMemorySize = graphics;
		SystemInfo.supportsImageEffects = imageEffects;
		// Written after SystemInfo so that the next measurement reads these values; tests call
		// this before BuildSky or between frames.
		quality.SetValue(null, -1);
	}

	static Camera Cam(string path) { return GameObject.Find(path).GetComponent<Camera>(); }

	[Theory]
	[InlineData(8, 4096, 1024, 2)]
	[InlineData(4, 2048, 512, 3)]
	public void StrongerDevicesBlurBehindTheInterfaceWithFinerDownsample(int cores, int memory, int graphics, int downsample)
	{
		GameHost.Setup();
		Device(cores, memory, graphics);
		GameHost.BuildSky();
		var m = CamerasEffectsManager.Instance;
		Camera sky = Cam("/SkyViewer/MainCamera"), hud = Cam("/HudCamera");
		// Straight after building, the HUD camera is listed first; two frames later the sky camera
		// is.
		Assert.Equal(new[] { hud, sky }, m.mainCameras);

		EngineHost.RunFrames(2);

		Assert.True(Shader.IsKeywordEnabled("BLUR_ON"));
		Assert.Equal(new[] { sky, hud }, m.mainCameras);
		// With blur on, the manager disables both cameras for the engine, yet each reaches 2 draws
		// in 2 frames, one per frame, into rt.
		Assert.False(sky.enabled || hud.enabled);
		Assert.Equal(2, sky.renderCount);
		Assert.Equal(2, hud.renderCount);
		Assert.Same(m.rt, sky.targetTexture);
		Assert.Equal(1280, m.rt.width);
		Assert.Equal(720, m.rt.height);
		// Only the downsample follows device strength: 2 for the 8-core, 4 GB device and 3 for the
		// 4-core, 2 GB one, while rt is 1280x720 in both.
		Assert.Equal(downsample, m.GetComponent<BlurOptimized>().downsample);
		Assert.Same(m.rt, Shader.GetGlobalTexture("_BluredTargetTexture"));
	}

	/// <summary>
	/// Two ways to get no blur: a weak device, or a strong one without image effects.
	/// </summary>
	[Theory]
	[InlineData(2, 1024, 256, true)]
	[InlineData(8, 4096, 1024, false)]
	public void WeakDevicesOrMissingImageEffectsLeaveTheCamerasAlone(int cores, int memory, int graphics, bool imageEffects)
	{
		GameHost.Setup();
		Device(cores, memory, graphics, imageEffects);
		GameHost.BuildSky();
		Camera sky = Cam("/SkyViewer/MainCamera"), hud = Cam("/HudCamera");

		EngineHost.RunFrames(2);

		Assert.False(Shader.IsKeywordEnabled("BLUR_ON"));
		Assert.True(sky.enabled && hud.enabled);
		// Each camera was drawn once per frame, this time by the engine.
		Assert.Equal(2, sky.renderCount);
		// InfoViewer lists its info camera on showing a model, and the engine draws it.
		var info = GameObject.Find("/InfoViewer").GetComponent<InfoViewer>().infoCamera;
		// With blur off, adding a camera leaves it with the engine, still enabled, and no rt is
		// ever made.
		CamerasEffectsManager.Instance.AddMainCamera(info);
		Assert.True(info.enabled);
		Assert.Null(CamerasEffectsManager.Instance.rt);
		Assert.Null(Shader.GetGlobalTexture("_BluredTargetTexture"));
	}

	[Fact]
	public void CamerasFollowTheBlurStateAsTheyComeAndGo()
	{
		GameHost.Setup();
		Device(8, 4096, 1024);
		GameHost.BuildSky();
		var m = CamerasEffectsManager.Instance;
		Camera sky = Cam("/SkyViewer/MainCamera"), hud = Cam("/HudCamera"), info = Cam("/InfoViewer/InfoCamera");
		EngineHost.Frame();

		// InfoViewer's info mode: the HUD camera leaves, the info camera joins.
		m.RemoveMainCamera(hud);
		m.AddMainCamera(info);
		// Removing a camera hands it back to the engine, enabled and with no target texture, while
		// adding one under blur disables it.
		Assert.True(hud.enabled);
		Assert.Null(hud.targetTexture);
		Assert.False(info.enabled);
		Assert.Equal(new[] { sky, info }, m.mainCameras);
		EngineHost.Frame();
		// hud's 2 draws over two frames mean it was drawn once per frame, by the manager or by the
		// engine but never by both; info, added after the first frame, has one draw.
		Assert.Equal(1, info.renderCount);
		Assert.Equal(2, hud.renderCount);
		Assert.Same(m.rt, info.targetTexture);

		// A pre-blur camera is drawn by the manager alone while it is listed, and by the engine again after.
		Camera flare = Cam("/FlareCamera");
		int flareCount = flare.renderCount;
		m.AddPreBlurCamera(flare);
		EngineHost.Frame();
		// Exactly one more draw in one frame, so the flare is not drawn by both the engine and the
		// manager.
		Assert.Equal(flareCount + 1, flare.renderCount);
		m.RemovePreBlurCamera(flare);
		Assert.True(flare.enabled);

		// Blur turned off: the listed cameras draw on screen again.
		Device(2, 1024, 256);
		// Device also resets the cached quality, so this frame measures a weak device and blur
		// goes off.
		EngineHost.Frame();
		Assert.False(Shader.IsKeywordEnabled("BLUR_ON"));
		Assert.True(sky.enabled && info.enabled);
		Assert.Null(sky.targetTexture);
		Assert.Null(info.targetTexture);
		Assert.Null(m.rt);
		// sky has one draw in each of the four frames so far.
		Assert.Equal(4, sky.renderCount);
	}

	[Fact]
	public void RealityModeShowsTheBackCameraCoveringTheScreen()
	{
		// A 1920x1080 screen; the camera reports its default 640x480 with a 90-degree rotation.
		GameHost.Setup(1920, 1080);
		WebCamTexture.SetDevices(new WebCamDevice("Front", true), new WebCamDevice("Back", false));
		WebCamTexture.HostVideoRotationAngle = 90;
		GameHost.BuildSky();
		var ui = GameObject.Find("/Interface").GetComponent<InterfaceScript>();
		var plane = GameObject.Find("/RealityPlane");
		var camera = plane.GetComponent<RealityPlane>().realityCamera;
		Assert.False(ui.RealityOpened);

		// The first time, the plane opens once the permission prompt is answered.
		ui.RealityOpened = true;
		EngineHost.Frame();
		// The first request only raises the permission prompt, so the flag reads false until the
		// prompt is answered; two frames after granting, the plane is open.
		Assert.False(ui.RealityOpened);
		EngineHost.SetUserAuthorization(UserAuthorization.WebCam, true);
		EngineHost.Frame();
		EngineHost.Frame();

		Assert.True(ui.RealityOpened);
		var wct = (WebCamTexture)plane.GetComponent<MeshRenderer>().material.mainTexture;
		// The back camera is chosen even though the front one is listed first.
		Assert.Equal("Back", wct.deviceName);
		Assert.True(wct.isPlaying);
		Assert.True(camera.gameObject.activeSelf && plane.activeSelf);
		// 540 is half of the 1080-pixel screen height.
		Assert.Equal(540f, camera.orthographicSize);
		Vector3[] quad = plane.GetComponent<MeshFilter>().sharedMesh.vertices;
		// The quad keeps the camera's 4:3 shape: 1920 wide to match the screen, hence 1440 tall,
		// more than the 1080 shown.
		Assert.Equal(-960f, quad[0].x, 3);
		Assert.Equal(-720f, quad[0].y, 3);
		Assert.Equal(960f, quad[3].x, 3);
		Assert.Equal(720f, quad[3].y, 3);
		// The plane is turned by the negative of the reported 90-degree angle.
		Assert.True(plane.transform.rotation == Quaternion.AngleAxis(-90, Vector3.forward));
		// Constellations at full brightness (Ursa Major is at 0.662 at the default zoom).
		var brightness = typeof(ConstellationGameObject).GetField("constellationBrightness", BindingFlags.NonPublic | BindingFlags.Instance);
		// Reality mode raises every constellation to brightness 1, read from a private field.
		var constellations = GameObject.Find("/Sky/Constellations").GetComponentsInChildren<ConstellationGameObject>();
		Assert.NotEmpty(constellations);
		Assert.All(constellations, c => Assert.Equal(1f, (float)brightness.GetValue(c)));

		// Closing takes effect at once, with no frame: it stops the camera and releases the
		// texture. Reopening after permission was granted is immediate too.
		ui.RealityOpened = false;

		Assert.False(ui.RealityOpened);
		Assert.False(wct.isPlaying);
		Assert.False(camera.gameObject.activeSelf || plane.activeSelf);
		Assert.Null(plane.GetComponent<MeshRenderer>().material.mainTexture);
		ui.RealityOpened = true;
		Assert.True(ui.RealityOpened);
	}

	/// <summary>
	/// First permission refused with a camera present, then permission given with no camera at all.
	/// </summary>
	[Theory]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void RealityModeStaysClosedWithoutPermissionOrCamera(bool granted, bool camera)
	{
		GameHost.Setup();
		EngineHost.SetUserAuthorization(UserAuthorization.WebCam, granted);
		if (camera)
			WebCamTexture.SetDevices(new WebCamDevice("Back", false));
		GameHost.BuildSky();
		var ui = GameObject.Find("/Interface").GetComponent<InterfaceScript>();

		ui.RealityOpened = true;
		EngineHost.Frame();

		Assert.False(ui.RealityOpened);
		Assert.False(GameObject.Find("/RealityPlane").GetComponent<RealityPlane>().realityCamera.gameObject.activeSelf);
		Assert.Null(GameObject.Find("/RealityPlane").GetComponent<MeshRenderer>().material.mainTexture);
	}
}
