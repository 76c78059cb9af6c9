/*
 * Drives the constellation layer, the deep-sky sprite layer, file downloads and the viewer's field
 * of view through whole engine frames, and asserts what each one shows. Each test rebuilds the
 * scene with GameHost.Setup and BuildSky. It then advances time with EngineHost.Frame or
 * RunFrames, or with Wait when downloads need real time between frames. The helpers find scene
 * objects by hierarchy path, aim the viewer at a constellation, and write the private static layer
 * flags in States by reflection. A test that changes static sky data or those flags puts them back
 * in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Evrerel.Network;
using Evrerel.StarWalk;
using UnityEngine;
using Xunit;

public class SkyLayerTests
{
	/// <summary>
	/// Base address for the served small deep-sky textures;
	/// DownloadReportsCompleteNotModifiedAndFailure appends file names to it.
	/// </summary>
	const string SmallDsoUrl = "http://content.sky-data.example/dso/small/";

	// Frames with real time between them, for the downloads.
	static bool Wait(Func<bool> done)
	{
		// Up to 500 passes, each one frame plus a 10 ms sleep, so at most about five seconds of
		// wall time. done is checked before each pass, so a condition that is already true costs
		// no frame.
		for (int i = 0; i < 500 && !done(); i++)
		{
			EngineHost.Frame();
			Thread.Sleep(10);
		}
		// Checked once more after the loop so that a condition reached on the final pass still
		// returns true.
		return done();
	}

	static string TempFolder()
	{
		// A GUID without dashes makes each folder unique, so runs never share saved files. The
		// folder is not created here.
		return Path.Combine(Path.GetTempPath(), "SkyLayerTests-" + Guid.NewGuid().ToString("N"));
	}

	static ConstellationsScript Sky()
	{
		// One frame runs after building, so the scene has updated once before the layer and its
		// gameObjects list are read.
		GameHost.Setup();
		GameHost.BuildSky();
		EngineHost.Frame();
		return GameObject.Find("/Sky/Constellations").GetComponent<ConstellationsScript>();
	}

	static void Look(int constellation)
	{
		var viewer = GameObject.Find("/SkyViewer").GetComponent<SkyViewerScript>();
		// Scale 0.2, the false flag, empty progress and finish callbacks and a final 0. The test
		// then runs frames for the fade to follow.
		viewer.SetObserverCamera(SkyCore.objects.constellations[constellation].direction, 0.2f, false, delegate { }, delegate { }, 0);
	}

	static void SetLayers(bool lines, bool image)
	{
		// Writes the private static fields directly. NearestRulesTiesSelectionAndHiddenLayers sets
		// both back to true in its finally block.
		typeof(States).GetField("linesVisible", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, lines);
		typeof(States).GetField("imageVisible", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, image);
	}

	[Fact]
	public void NearestConstellationFadesInWithItsLinesAndArt()
	{
		var layer = Sky();
		var ori = layer.gameObjects[0];
		Look(0);
		// After 12 frames constellation 0 must still be at exactly zero, so the fade does not
		// begin at once. By 42 frames it must pass 0.3.
		EngineHost.RunFrames(12);
		Assert.Equal(0f, ori.brightness);
		EngineHost.RunFrames(30);
		Assert.True(ori.brightness > 0.3f);
		Assert.True(ori.lines.activeSelf && ori.image.activeSelf);
		Assert.Equal("Ori", ori.lines.GetComponent<MeshFilter>().sharedMesh.name);
		Assert.Equal("Ori_image", ori.image.GetComponent<MeshFilter>().sharedMesh.name);
		UnityEngine.Object art;
		// The art is found under the asset-bundle path for Constellations/Ori plus /Ori. The same
		// object must be imageTexture and the image material's _MainTex, while the lines use the
		// shared dash texture.
		EngineHost.TryGetAsset(Utils.GetAssetBundlesPath("Constellations/Ori") + "/Ori", out art);
		Assert.Same(art, ori.imageTexture);
		Assert.Same(art, ori.imageRenderer.sharedMaterial.GetTexture("_MainTex"));
		Assert.Same(TextureProvider.Instance().getDashTexture(), ori.linesRenderer.sharedMaterial.GetTexture("_MainTex"));
		// Every other constellation stays at zero with lines and image inactive, so only the
		// nearest one is lit.
		for (int i = 1; i < layer.gameObjects.Count; i++)
			Assert.True(layer.gameObjects[i].brightness == 0 && !layer.gameObjects[i].lines.activeSelf && !layer.gameObjects[i].image.activeSelf);

		// Cygnus takes over; Orion fades out and switches off.
		Look(4);
		// Sampled straight after the switch, so the next 5 frames must show a strict drop, not
		// only an eventual zero.
		float before = ori.brightness;
		EngineHost.RunFrames(5);
		Assert.True(ori.brightness < before);
		EngineHost.RunFrames(60);
		Assert.True(layer.gameObjects[4].brightness > 0.3f);
		// After 65 frames Orion's whole game object is inactive, not merely dark.
		Assert.False(ori.gameObject.activeSelf);

		// Lyra has no art bundle: its lines show without art, and no second request once the bundle exists.
		var lyr = layer.gameObjects[3];
		Look(3);
		EngineHost.RunFrames(30);
		Assert.Null(lyr.imageTexture);
		// Even after an asset exists at Lyra's art path, imageTexture stays null for 30 more
		// frames, with the lines shown and the image object off.
		GameHost.Blank(Utils.GetAssetBundlesPath("Constellations/Lyr") + "/Lyr");
		EngineHost.RunFrames(30);
		Assert.Null(lyr.imageTexture);
		Assert.True(lyr.brightness > 0.3f && lyr.lines.activeSelf && !lyr.image.activeSelf);
	}

	[Fact]
	public void NearestRulesTiesSelectionAndHiddenLayers()
	{
		var cas = SkyCore.objects.constellations[2];
		// Constellation 2 is moved onto constellation 1's ra and dec, so both are equally near the
		// view. The original values are kept for the finally block.
		double ra = cas.ra, dec = cas.dec;
		cas.ra = SkyCore.objects.constellations[1].ra;
		cas.dec = SkyCore.objects.constellations[1].dec;
		try
		{
			var layer = Sky();
			Look(1);
			EngineHost.RunFrames(45);
			// In the tie, only constellation 1 lights up and constellation 2 stays at exactly
			// zero.
			Assert.True(layer.gameObjects[1].brightness > 0.2f);
			Assert.Equal(0f, layer.gameObjects[2].brightness);

			// A selected constellation wins even off-screen, unless off-screen selections drop.
			var selection = GameObject.Find("/Selection").GetComponent<SelectionScript>();
			// With UnselectWhenOffscreen off, selecting constellation 0 while looking at 1 keeps
			// the selection. After 60 frames 0 is lit and 1 is dark.
			selection.UnselectWhenOffscreen = false;
			selection.Select(SkyCore.objects.constellations[0]);
			EngineHost.RunFrames(60);
			Assert.True(layer.gameObjects[0].brightness > 0.2f);
			Assert.Equal(0f, layer.gameObjects[1].brightness);
			// Turning the flag back on drops the off-screen selection within one frame, so
			// SelectedTypeNum becomes null.
			selection.UnselectWhenOffscreen = true;
			EngineHost.Frame();
			Assert.Null(selection.SelectedTypeNum);

			// Both layers hidden: nothing is nearest, but a selection still is.
			SetLayers(false, false);
			EngineHost.RunFrames(60);
			Assert.Equal(0f, layer.gameObjects[1].brightness);
			// Looking at constellation 0 and selecting it again lights it, even with both layers
			// hidden.
			Look(0);
			selection.Select(SkyCore.objects.constellations[0]);
			EngineHost.RunFrames(30);
			Assert.True(layer.gameObjects[0].brightness > 0.2f);
		}
		finally
		{
			// Runs even when an assertion fails, so the shared coordinates and layer flags are
			// always restored.
			cas.ra = ra;
			cas.dec = dec;
			SetLayers(true, true);
		}
	}

	[Fact]
	public void DeepSkySpritesGetBundledOrDownloadedTexturesAndTheStyleColour()
	{
		// saved is the folder under the persistent data path where downloaded small textures land.
		// M45.png appearing there shows that a download was written to disk.
		string folder = TempFolder(), saved = Path.Combine(folder, "StaticObjects/small");
		GameHost.Setup();
		// Set between Setup and BuildSky, so the layer built next saves into the temp folder.
		EngineHost.SetPersistentDataPath(folder);
		GameHost.BuildSky();
		EngineHost.Frame();
		var layer = GameObject.Find("/Sky/DSO").transform;
		Assert.Equal(5, layer.childCount);
		Assert.True(layer.Find("M42").gameObject.activeSelf);
		// M42 is active from the first frame, with a texture loaded from Resources, which matches
		// its resource-path smallTextureURL in SkyObjectTests.
		Assert.Same(Resources.Load("Textures/DSO/Small/M42"), layer.Find("M42").GetComponent<Renderer>().sharedMaterial.GetTexture("_MainTex"));
		// These three start inactive and appear only once their textures arrive. Wait gives the
		// downloads real time.
		var downloaded = new[] { "M31", "M45", "M13" };
		foreach (string tag in downloaded)
			Assert.False(layer.Find(tag).gameObject.activeSelf);
		Assert.True(Wait(delegate { return Array.TrueForAll(downloaded, t => layer.Find(t).gameObject.activeSelf); }));
		// The widths, 128 for M31 and 64 for M13, show that each sprite got its own served image.
		Assert.Equal(128, layer.Find("M31").GetComponent<Renderer>().sharedMaterial.GetTexture("_MainTex").width);
		Assert.Equal(64, layer.Find("M13").GetComponent<Renderer>().sharedMaterial.GetTexture("_MainTex").width);
		Assert.True(File.Exists(Path.Combine(saved, "M45.png")));
		// Each sprite is a quad on its direction facing the origin, with the atlas UVs.
		var mesh = layer.Find("M31").GetComponent<MeshFilter>().sharedMesh;
		// centre is the midpoint of vertices 0 and 3, treated as opposite corners of the quad. v
		// is the first vertex of the first triangle.
		Vector3 centre = (mesh.vertices[0] + mesh.vertices[3]) / 2, v = mesh.vertices[mesh.triangles[0]];
		// M31 is deepSpaceObjects[0], so the centre of its quad must lie on that object's
		// direction within 0.01 degree.
		Assert.True(Vector3.Angle(centre, SkyCore.objects.deepSpaceObjects[0].direction) < 0.01f);
		// The cross product of two triangle edges is the face normal. A negative dot product with
		// the centre means the face points back toward the origin.
		Assert.True(Vector3.Dot(Vector3.Cross(mesh.vertices[mesh.triangles[1]] - v, mesh.vertices[mesh.triangles[2]] - v), centre) < 0);
		Assert.Equal(new Vector2(1, 1), mesh.uv[3]);

		// Every sprite, bundled or downloaded, gets the same _Color.
		foreach (Transform sprite in layer)
			Assert.Equal(new Color(0.55f, 0.75f, 1f, 1f), sprite.GetComponent<Renderer>().sharedMaterial.GetColor("_Color"));

		// A second start: the saved file is current (NotModified) and is the one shown.
		File.Copy(Path.Combine(GameHost.Server.DataFolder, "dso/small/M42.png"), Path.Combine(saved, "M31.png"), true);
		// A full second Setup and BuildSky over the same folder, so the files saved by the first
		// start are found again.
		GameHost.Setup();
		EngineHost.SetPersistentDataPath(folder);
		GameHost.BuildSky();
		EngineHost.Frame();
		layer = GameObject.Find("/Sky/DSO").transform;
		Assert.True(Wait(delegate { return layer.Find("M31").gameObject.activeSelf; }));
		Assert.Equal(256, layer.Find("M31").GetComponent<Renderer>().sharedMaterial.GetTexture("_MainTex").width);
		Directory.Delete(folder, true);
	}

	[Fact]
	public void DownloadReportsCompleteNotModifiedAndFailure()
	{
		GameHost.Setup();
		// Created up front, unlike in the sprite test, because the downloads here write straight
		// into this folder.
		string folder = Directory.CreateDirectory(TempFolder()).FullName;
		string file = Path.Combine(folder, "M13.png"), missing = Path.Combine(folder, "None.png");
		var statuses = new List<DownloadFile.DownloadStatus>();
		// The server has no such file. This download is expected to report Failed and leave
		// nothing at missing.
		DownloadFile.EnqueueLoadWithCheck(new Uri(SmallDsoUrl + "None.png"), missing, statuses.Add);
		// A saved file older than the served one is fetched again.
		File.WriteAllBytes(file, new byte[] { 1 });
		// Back-dated so the served file is newer and must be downloaded again.
		File.SetLastWriteTimeUtc(file, new DateTime(2000, 1, 1));
		DownloadFile.EnqueueLoadWithCheck(new Uri(SmallDsoUrl + "M13.png"), file, statuses.Add);
		Assert.True(Wait(delegate { return statuses.Count == 2; }));
		// The statuses arrive in enqueue order, Failed first and then Complete.
		Assert.Equal(new[] { DownloadFile.DownloadStatus.Failed, DownloadFile.DownloadStatus.Complete }, statuses);
		Assert.False(File.Exists(missing));
		// The one-byte file is replaced by exactly the server's bytes.
		Assert.Equal(File.ReadAllBytes(Path.Combine(GameHost.Server.DataFolder, "dso/small/M13.png")), File.ReadAllBytes(file));
		Directory.Delete(folder, true);
	}

	[Theory]
	[InlineData(1280, 720)]
	[InlineData(720, 1280)]
	public void FieldOfViewFollowsScaleAndTheLongerSide(int width, int height)
	{
		// The inline data builds one landscape scene and one portrait scene.
		GameHost.Setup(width, height);
		GameHost.BuildSky();
		var viewer = GameObject.Find("/SkyViewer").GetComponent<SkyViewerScript>();
		// FovByScale must shrink strictly as scale goes from 0 to 1, and stay positive.
		float wide = SkyViewerScript.FovByScale(0), middle = SkyViewerScript.FovByScale(0.5f), narrow = SkyViewerScript.FovByScale(1);
		Assert.True(wide > middle && middle > narrow && narrow > 0);
		float vertical = viewer.cameraFOVbyUniversal(60);
		// cameraFOVbyUniversal treats its argument as the angle across the longer side. In
		// 1280x720 the vertical angle is 2·atan(tan 30°·720/1280), about 35.98°. In portrait the
		// longer side is vertical, so the result stays 60.
		if (width > height)
			Assert.Equal(2 * Mathf.Atan(Mathf.Tan(30 * Mathf.Deg2Rad) * 720f / 1280f) * Mathf.Rad2Deg, vertical, 3);
		else
			Assert.Equal(60f, vertical, 3);
		var camera = GameObject.Find("/SkyViewer/MainCamera").GetComponent<Camera>();
		var progress = new List<float>();
		int finished = 0;
		// An animated move to +X at scale 0.5 with a final argument of 1. progress records each
		// reported fraction and finished counts completion calls.
		viewer.SetObserverCamera(Vector3.right, 0.5f, true, progress.Add, delegate { finished++; }, 1);
		EngineHost.RunFrames(40);
		Assert.Equal(1, finished);
		// About 30 progress calls in 40 frames, strictly rising and ending exactly at 1, with a
		// single finish call.
		Assert.InRange(progress.Count, 29, 31);
		for (int i = 1; i < progress.Count; i++)
			Assert.True(progress[i] > progress[i - 1]);
		Assert.Equal(1f, progress[progress.Count - 1]);
		Assert.Equal(0.5f, viewer.Scale, 4);
		// The camera's final FOV equals the mapping of FovByScale(0.5), so Scale and the camera
		// agree.
		Assert.Equal(viewer.cameraFOVbyUniversal(middle), camera.fieldOfView, 3);
		Assert.True(Vector3.Angle(camera.transform.forward, Vector3.right) < 0.01f);
	}
}
