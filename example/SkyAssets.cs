// The host's part for the sky layers: constellation meshes and art bundles (placeholders).
using UnityEngine;

public static partial class GameHost
{
	// Lyra has no art bundle: its artwork stays off.
	public static readonly string[] ConstellationArt = { "Ori", "UMa", "Cas", "Cyg" };

	static partial void RegisterSkyAssets()
	{
		foreach (string c in new[] { "Ori", "UMa", "Cas", "Lyr", "Cyg" })
		{
			EngineHost.RegisterAsset("Meshes/Constellations/" + c, new Mesh { name = c });
			EngineHost.RegisterAsset("Meshes/Constellations/" + c + "_image", new Mesh { name = c + "_image" });
		}
		foreach (string c in ConstellationArt)
			Blank(Utils.GetAssetBundlesPath("Constellations/" + c) + "/" + c, 512, 512);
	}
}
