// The host's part for detail mode: info model prefabs, their model bundles and blank planet textures.
using Evrerel.StarWalk;
using UnityEngine;

public static partial class GameHost
{
	static partial void RegisterInfoAssets()
	{
		foreach (string s in new[] { "Solid", "Bump", "Clouds", "BumpClouds" })
			EngineHost.RegisterAsset("Shaders/" + s, Shader.Find("Planets/" + s));
		// Mercury has neither bump nor clouds, Mars bump only, Venus clouds only, Earth both.
		foreach (string s in new[] { "Sun", "Mercury", "Venus", "Earth", "Mars", "Jupiter", "Saturn", "Uranus", "Neptune" })
			Blank("Textures/Planets/Main/" + s);
		Blank("Textures/Planets/Bump/Earth");
		Blank("Textures/Planets/Bump/Mars");
		Blank("Textures/Planets/Clouds/Earth");
		Blank("Textures/Planets/Clouds/Venus");
		Blank("Textures/Planets/Rings/SaturnRings");

		const string folder = "Prefabs/InfoObjects/";
		EngineHost.RegisterPrefab(folder + "PlanetInfo", BuildPlanetInfo);
		EngineHost.RegisterPrefab(folder + "StarInfo", delegate { return InfoModel<StarInfoObject>("StarInfo"); });
		EngineHost.RegisterPrefab(folder + "Sun", delegate { return InfoModel<SunInfoObject>("Sun"); });
		EngineHost.RegisterPrefab(folder + "SatelliteInfo", delegate { return InfoModel<SatelliteInfoObject>("SatelliteInfo"); });
		foreach (string s in new[] { "DeepSpaceInfo", "EllipticalInfo", "CometInfo" })
			EngineHost.RegisterPrefab(folder + s, delegate
			{
				var g = InfoModel<InfoModelObject>(s);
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
		g.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = name };
		g.GetComponent<MeshRenderer>().sharedMaterial = NewMaterial(shader);
		return g;
	}

	static GameObject BuildPlanetInfo()
	{
		var g = new GameObject("PlanetInfo");
		var p = g.AddComponent<PlanetInfoObject>();
		p.surface = MeshPart("Surface", g.transform, "Planets/Solid");
		p.atmosphere = MeshPart("Atmosphere", g.transform, "Planets/Atmosphere");
		p.rings = MeshPart("Rings", g.transform, "Planets/Rings");
		return g;
	}

	// A model bundle "<relative>" holding the model assetName: a GameObject with a "Surface" part.
	static void RegisterModel(string relative, string assetName)
	{
		EngineHost.RegisterPrefab(Utils.GetAssetBundlesPath(relative) + "/" + assetName, delegate
		{
			var g = new GameObject(assetName);
			MeshPart("Surface", g.transform, "Info/Model");
			return g;
		});
	}
}
