// The host's part for detail mode: info model prefabs and their model bundles; the planet textures ship under Evrerel/Resources.
using Evrerel.StarWalk;
using UnityEngine;

public static partial class GameHost
{
	/// <summary>
	/// Registers the planet shaders under Shaders/ and the info prefabs under Prefabs/InfoObjects/.
	/// It also registers the star and satellite model bundles, each as a GameObject with an empty
	/// Surface mesh.
	/// </summary>
	static partial void RegisterInfoAssets()
	{
		foreach (string s in new[] { "Solid", "Bump", "Clouds", "BumpClouds" })
			EngineHost.RegisterAsset("Shaders/" + s, Shader.Find("Planets/" + s));
		const string folder = "Prefabs/InfoObjects/";
		// InfoViewer tries a planet's own prefab first: only Saturn's has rings.
		EngineHost.RegisterPrefab(folder + "PlanetInfo", delegate { return BuildPlanetInfo("PlanetInfo", false); });
		EngineHost.RegisterPrefab(folder + "Saturn", delegate { return BuildPlanetInfo("Saturn", true); });
		EngineHost.RegisterPrefab(folder + "StarInfo", delegate { return InfoModel<StarInfoObject>("StarInfo"); });
		EngineHost.RegisterPrefab(folder + "Sun", delegate { return InfoModel<SunInfoObject>("Sun"); });
		EngineHost.RegisterPrefab(folder + "SatelliteInfo", delegate { return InfoModel<SatelliteInfoObject>("SatelliteInfo"); });
		foreach (string s in new[] { "DeepSpaceInfo", "EllipticalInfo", "CometInfo" })
			EngineHost.RegisterPrefab(folder + s, delegate
			{
				// In C# 5 and later, each foreach iteration has its own s, so each delegate keeps
				// its own name.
				var g = InfoModel<InfoModelObject>(s);
				// These three prefabs get a single empty Model part with the Info/Model shader.
				MeshPart("Model", g.transform, "Info/Model");
				return g;
			});

		RegisterModel("Stars/Star", "Star");
		RegisterModel("Stars/Sun", "Sun");
		foreach (string s in new[] { "ISS", "Hubble", "DefaultSatellite" })
			RegisterModel("Satellites/" + s, s);
	}

	static GameObject InfoModel<T>(string name) where T : InfoModelObject
	{
		var g = new GameObject(name);
		g.AddComponent<T>();
		return g;
	}

	static GameObject MeshPart(string name, Transform parent, string shader)
	{
		var g = Make(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
		// Each part gets a new, empty mesh named after the part.
		g.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = name };
		g.GetComponent<MeshRenderer>().sharedMaterial = NewMaterial(shader);
		return g;
	}

	static GameObject BuildPlanetInfo(string name, bool rings)
	{
		var g = new GameObject(name);
		var p = g.AddComponent<PlanetInfoObject>();
		p.surface = MeshPart("Surface", g.transform, "Planets/Solid");
		p.atmosphere = MeshPart("Atmosphere", g.transform, "Planets/Atmosphere");
		if (rings)
			p.rings = MeshPart("Rings", g.transform, "Planets/Rings");
		return g;
	}

	// A model bundle "<relative>" holding the model assetName: a GameObject with a "Surface" part.
	static void RegisterModel(string relative, string assetName)
	{
		// For example, "Stars/Sun" with asset "Sun" gives
		// <streamingAssetsPath>/AssetBundles/Stars/Sun/Sun.
		EngineHost.RegisterPrefab(Utils.GetAssetBundlesPath(relative) + "/" + assetName, delegate
		{
			var g = new GameObject(assetName);
			MeshPart("Surface", g.transform, "Info/Model");
			return g;
		});
	}
}
