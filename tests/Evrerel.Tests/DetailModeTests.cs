/*
 * Exercises info mode, in which InfoViewer zooms the sky to the selected object, fades a 3D model
 * in under itself, and on hiding zooms back and restores the normal cameras. Every test rebuilds
 * the scene through Scene and then drives the engine frame by frame with EngineHost, waiting on
 * conditions with frame limits rather than fixed times. Open and Close wrap the show and hide
 * sequences and carry the checks common to all models: the zoom target, the scale tied to the
 * fade, and that no model is left. Private fields of InfoViewer and SunSurfaceEffect are read by
 * reflection, so renaming them breaks these tests at run time.
 */
using System.Collections.Generic;
using System.Reflection;
using Evrerel.StarWalk;
using UnityEngine;
using Xunit;

public class DetailModeTests : System.IDisposable
{
	InfoViewer viewer;
	SelectionScript selection;
	SkyViewerScript sky;
	Camera infoCamera;
	float startScale;

	void Scene()
	{
		GameHost.Setup();
		// A fixed Julian date makes planet positions repeatable; the Mars position expected in
		// PlanetPositionAndSpriteAngle is for this date.
		SkyCore.navigator = new Navigator { julianDate = 2451545.0 };
		// Cleared before building, so the scene is built outside info mode whatever ran before.
		States.isInfoMode = false;
		GameHost.BuildSky();
		EngineHost.Frame();
		viewer = Object.FindObjectOfType<InfoViewer>();
		selection = GameObject.Find("/Selection").GetComponent<SelectionScript>();
		sky = GameObject.Find("/SkyViewer").GetComponent<SkyViewerScript>();
		infoCamera = viewer.infoCamera;
		// Read after the first frame; Close in most tests expects the zoom-out to come back to
		// exactly this scale.
		startScale = sky.Scale;
	}

	// Info mode and the observer are global state: no other test starts with these.
	public void Dispose()
	{
		States.isInfoMode = false;
		SkyCore.navigator = new Navigator();
	}

	// Selects obj, shows it, sees the sky zoom to it, then runs frames until its model has faded in.
	T Open<T>(SkyObject obj) where T : InfoModelObject
	{
		selection.Select(obj);
		viewer.Show();
		// Show must reach info mode within 100 frames, and by then the zoom is already at
		// obj.InfoScale and aimed at the object to within 0.01 degrees.
		Assert.True(EngineHost.RunUntil(delegate { return States.isInfoMode; }, 100));
		Assert.Equal(obj.InfoScale, sky.Scale, 4);
		Assert.True(Vector3.Angle(sky.ObserverDirection, obj.direction) < 0.01f);
		T model = null;
		// Checked on every frame once the model exists: its scale must be Lerp(beginScale,
		// baseScale, alpha), so growth and fade stay in step. For example, beginScale 0.18,
		// baseScale 1.8 and alpha 0.5 require 0.99. The wait ends at alpha 1 or after 200 frames,
		// and the NotNull below catches a model that never appeared.
		EngineHost.RunUntil(delegate
		{
			model = viewer.GetComponentInChildren<T>();
			if (model != null)
				Assert.Equal(Mathf.Lerp(model.beginScale, model.baseScale, Alpha(model)), model.scale, 4);
			return model != null && Alpha(model) == 1;
		}, 200);
		Assert.NotNull(model);
		// The model is named after the object's type, so this also checks that the right kind of
		// model was chosen.
		Assert.Equal(obj.type.ToString(), model.name);
		return model;
	}

	static float Alpha(InfoObject model)
	{
		// Takes the first Renderer found under the model, so a model without one throws here.
		return model.GetComponentInChildren<Renderer>().material.GetFloat("_Alpha");
	}

	// Hides and runs frames until the zoom-out has ended.
	void Close(float scale)
	{
		viewer.Hide();
		// Succeeds only if, within 200 frames, info mode is off and the scale is within 1e-4 of
		// the given one. The extra frame comes before the check that no InfoObject is left.
		Assert.True(EngineHost.RunUntil(delegate { return !States.isInfoMode && Mathf.Abs(sky.Scale - scale) < 1e-4f; }, 200));
		EngineHost.Frame();
		Assert.Null(viewer.GetComponentInChildren<InfoObject>());
	}

	// The material that SunSurfaceEffect draws the info camera's image through.
	static Material GlowMaterial(SunSurfaceEffect effect)
	{
		return (Material)typeof(SunSurfaceEffect).GetField("material", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(effect);
	}

	AssetBundle Bundle()
	{
		// The AssetBundle the viewer holds for the current model; HideDuringZoomInCancelsIt
		// expects null after a cancelled load.
		return (AssetBundle)typeof(InfoViewer).GetField("bundle", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(viewer);
	}

	[Fact]
	public void PlanetShowZoomsFadesInAndHideRestores()
	{
		Scene();
		var mars = ObjectsDB.GetPlanet("Mars");
		var main = GameObject.Find("/SkyViewer/MainCamera").GetComponent<Camera>();
		var hud = GameObject.Find("/HudCamera").GetComponent<Camera>();
		var flare = GameObject.Find("/FlareCamera");
		var mark = GameObject.Find("/Selection").transform.Find("Mark").gameObject;
		var effects = CamerasEffectsManager.Instance;

		var planet = Open<PlanetInfoObject>(mars);
		Assert.Equal(LayerMask.NameToLayer("Info"), planet.surface.layer);
		Assert.Equal("Planets/Bump", planet.surface.GetComponent<Renderer>().material.shader.name);
		// baseRotation turns Mars's sky direction onto +z.
		Assert.True(Vector3.Angle(planet.baseRotation * mars.direction, Vector3.forward) < 0.1f);
		// The Sun sits at the origin (see PlanetPositionAndSpriteAngle), so minus Mars's position
		// points from Mars toward the Sun, and the model is lit from that side.
		Assert.True(Vector3.Angle(planet.lightDirection, -(Vector3)mars.position) < 0.1f);
		Assert.True(Vector3.Angle(planet.transform.position - infoCamera.transform.position, viewer.transform.forward) < 0.1f);
		// While the model is shown, the sky camera, HUD, flare camera and selection mark are all
		// off, and the info camera takes the HUD's place in the effects manager's list.
		Assert.False(main.enabled || hud.gameObject.activeSelf || flare.activeSelf || mark.activeSelf);
		Assert.True(infoCamera.gameObject.activeSelf && viewer.infoLight.activeSelf);
		Assert.Contains(infoCamera, effects.mainCameras);
		Assert.DoesNotContain(hud, effects.mainCameras);
		// An unchanged render count over a frame shows that the sky camera is not drawn at all
		// during info mode.
		int drawn = main.renderCount;
		EngineHost.Frame();
		Assert.Equal(drawn, main.renderCount);

		// Kept before Close because the model is destroyed; its fade must end at exactly 0.
		var material = planet.surface.GetComponent<Renderer>().material;
		Close(startScale);
		Assert.Equal(0, material.GetFloat("_Alpha"));
		// After closing, the sky camera is still disabled but is listed in the effects manager
		// again, and the HUD, flare and mark are back on.
		Assert.True(!main.enabled && hud.gameObject.activeSelf && flare.activeSelf && mark.activeSelf);
		Assert.False(infoCamera.gameObject.activeSelf || viewer.infoLight.activeSelf);
		Assert.Contains(hud, effects.mainCameras);
		Assert.Contains(main, effects.mainCameras);
		Assert.DoesNotContain(infoCamera, effects.mainCameras);
		Assert.True(selection.UnselectWhenOffscreen);
	}

	[Fact]
	public void StarModelIsTintedFromBVAndSpins()
	{
		Scene();
		var betelgeuse = ObjectsDB.GetStarObject(1);
		var star = Open<StarInfoObject>(betelgeuse);
		// The expected tint is SkyUtils.ColorFromBV of the star's bv; both the surface and the
		// glow must carry it.
		var color = SkyUtils.ColorFromBV(betelgeuse.bv);
		Assert.Equal(color, star.transform.Find("Star(Clone)/Surface").GetComponent<Renderer>().material.GetColor("_Color"));
		var effect = infoCamera.GetComponent<SunSurfaceEffect>();
		var glow = GlowMaterial(effect);
		// A star's glow has light shafts but no blur; the Sun test below expects both.
		Assert.True(effect.enabled && glow.GetFloat("_Shaft") == 1 && glow.GetFloat("_Blur") == 0);
		Assert.Equal(color, glow.GetColor("_SunColor"));
		// The tint's alpha is 77/255, about 0.302, compared to four places.
		Assert.Equal(77f / 255f, glow.GetColor("_GlowTint").a, 4);
		// The glow is centred on the star's viewport point in the info camera; the Vector4 is
		// narrowed to Vector3 for the comparison, which drops w.
		Assert.Equal(infoCamera.WorldToViewportPoint(star.transform.position), (Vector3)glow.GetVector("_SunPosition"));
		var rotation = star.objectRotation;
		EngineHost.RunFrames(30);
		// Thirty frames of spin turn the model by about 2 degrees, checked to one decimal place.
		Assert.Equal(2f, Quaternion.Angle(rotation, star.objectRotation), 1);

		var bundle = Bundle();
		// LoadAsset gives Star while the model is shown, and null once Close has unloaded the
		// bundle.
		Assert.NotNull(bundle.LoadAsset("Star"));
		Close(startScale);
		Assert.Null(bundle.LoadAsset("Star"));
		Assert.False(effect.enabled);
	}

	[Fact]
	public void SunModelHasItsFixedColourAndBlur()
	{
		Scene();
		var sun = Open<SunInfoObject>(ObjectsDB.GetPlanet("Sun"));
		var effect = infoCamera.GetComponent<SunSurfaceEffect>();
		// The Sun's colour is fixed rather than taken from B-V: RGB 255, 173, 82 with alpha 70,
		// used for both the sun colour and the glow tint.
		var color = new Color(1f, 173f / 255f, 82f / 255f, 70f / 255f);
		var glow = GlowMaterial(effect);
		Assert.Equal(color, glow.GetColor("_SunColor"));
		Assert.Equal(color, glow.GetColor("_GlowTint"));
		Assert.True(effect.enabled && glow.GetFloat("_Blur") == 1 && glow.GetFloat("_Shaft") == 1);
		Assert.Equal(1.5f, sun.beginScale);
		Assert.NotNull(sun.transform.Find("Sun(Clone)/Surface"));
	}

	[Fact]
	public void SatelliteModelTakesItsRotationAndTripleScale()
	{
		Scene();
		var hst = ObjectsDB.GetSatellite(20580);
		var satellite = Open<SatelliteInfoObject>(hst);
		// 0.7071068 is both the sine and the cosine of 45 degrees, so this is a 90-degree turn
		// about y.
		Assert.Equal(new Quaternion(0, 0.7071068f, 0, 0.7071068f), satellite.baseRotation);
		Assert.Equal(1.8f, satellite.baseScale, 4);
		// In both satellite tests beginScale is a tenth of baseScale: 0.18 of 1.8 here, and 0.1 of
		// 1 for the default model.
		Assert.Equal(0.18f, satellite.beginScale, 4);
		Assert.Equal(1.8f, satellite.scale, 4);
		Assert.NotNull(satellite.transform.Find("Hubble(Clone)"));
	}

	[Fact]
	public void UnknownSatelliteGetsDefaultModel()
	{
		Scene();
		// An id with no model of its own. The record's identity rotation is not what the default
		// model uses, as the baseRotation check shows.
		var unknown = new SatelliteObject(new Dictionary<string, object>
		{
			{ "id", 999.0 }, { "rotation", new List<object> { 0.0, 0.0, 0.0, 1.0 } }, { "period", 90.0 }, { "altitude", 500.0 }
		});
		var satellite = Open<SatelliteInfoObject>(unknown);
		Assert.NotNull(satellite.transform.Find("DefaultSatellite(Clone)"));
		Assert.Equal(new Quaternion(-0.3f, -0.9f, -0.2f, 0.3f), satellite.baseRotation);
		Assert.Equal(1f, satellite.baseScale);
		Assert.Equal(0.1f, satellite.beginScale, 4);
	}

	[Fact]
	public void HideDuringZoomInCancelsIt()
	{
		Scene();
		selection.Select(ObjectsDB.GetStarObject(0));
		// The model's bundle comes on the next frame: here it arrives after Hide and is unloaded at once.
		viewer.Show();
		viewer.Hide();
		// Sixty frames let the bundle arrive and be unloaded; after that neither the viewer nor
		// the engine may still hold it.
		EngineHost.RunFrames(60);
		Assert.Null(Bundle());
		Assert.DoesNotContain(AssetBundle.GetAllLoadedAssetBundles(), b => b.name == "Star");

		// A second Show, left alone for 10 frames, loads the bundle, so the Hide that follows
		// comes during the zoom-in.
		viewer.Show();
		EngineHost.RunFrames(10);
		var bundle = Bundle();
		Assert.NotNull(bundle.LoadAsset("Star"));
		viewer.Hide();
		bool opened = false;
		// opened records whether info mode turned on at any point while zooming back. It must
		// never have, so the show was cancelled rather than completed and then reversed.
		EngineHost.RunUntil(delegate { opened |= States.isInfoMode; return Mathf.Abs(sky.Scale - startScale) < 1e-4f; }, 200);
		EngineHost.RunFrames(40);
		Assert.False(opened || States.isInfoMode || infoCamera.gameObject.activeSelf);
		Assert.Null(viewer.GetComponentInChildren<InfoObject>());
		Assert.Null(bundle.LoadAsset("Star"));
		Assert.Empty(AssetBundle.GetAllLoadedAssetBundles());
		Assert.Equal(startScale, sky.Scale, 4);
		// The sky cameras and unselect-when-offscreen end as they were before Show.
		Assert.True(sky.CamerasActive && selection.UnselectWhenOffscreen);
	}

	[Fact]
	public void ConstellationKeepsTheSkyWithoutModel()
	{
		Scene();
		// A constellation has no model: info mode is entered, but the sky stays drawn and the info
		// camera is never used.
		selection.Select(SkyCore.objects.constellations[0]);
		viewer.Show();
		Assert.True(EngineHost.RunUntil(delegate { return States.isInfoMode; }, 100));
		EngineHost.RunFrames(40);
		Assert.True(sky.CamerasActive && GameObject.Find("/HudCamera").activeSelf);
		Assert.False(infoCamera.gameObject.activeSelf);
		Assert.Null(viewer.GetComponentInChildren<InfoObject>());
		Close(startScale);
	}

	[Fact]
	public void PlanetPositionAndSpriteAngle()
	{
		Scene();
		var solar = GameObject.Find("/Sky/Solar").GetComponent<SolarScript>();
		// GetBaseSolarObject looks a body up by name, and Mars must come back as itself.
		var mars = solar.GetBaseSolarObject("Mars");
		Assert.Equal("Mars", mars.Name);
		// Mars at 2000-01-01 12:00 TT (ecliptic x 1.3907, y -0.0134, z -0.0345 AU) in the equatorial sky frame.
		Vector3 p = mars.GetPosition(SkyCore.navigator);
		// Turning the ecliptic y and z by the obliquity of about 23.44 degrees gives equatorial y
		// 0.0014 and z -0.0370. The expected vector puts equatorial x on its z axis, minus y on x
		// and z on y, within 0.003 AU.
		Assert.True((p - new Vector3(-0.0014f, -0.0370f, 1.3907f)).magnitude < 0.003f, p.ToString());
		Assert.Equal(0, ((Vector3)solar.GetBaseSolarObject("Sun").GetPosition(SkyCore.navigator)).magnitude);

		// With the zenith at the celestial north pole, the sprite's north is the screen's up.
		var saturn = ObjectsDB.GetPlanet("Saturn");
		// Latitude 90 with the observer turned to Saturn sets up that case; the sprite angle is
		// checked to one decimal place.
		SkyCore.navigator.latitude = 90;
		sky.ObserverDirection = saturn.direction;
		Assert.Equal(0, solar.GetSolarGameObject(saturn.id).SpriteAngle, 1);
	}
}
