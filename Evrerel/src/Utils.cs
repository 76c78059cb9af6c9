/*
 * Small platform helpers: the persistent and streaming-assets paths, setting a layer recursively,
 * and scaling by screen density.
 */
using UnityEngine;
using Evrerel.Interface;

public static class Utils
{
	public static string persistentDataPath
	{
		get { return Application.persistentDataPath; }
	}

	public static bool autorotateActive
	{
		get { return true; }
	}

	public static float PixelScale(float scale)
	{
		// A dpi of 0 leaves the scale unchanged. At 320 dpi, a scale of 1.5 becomes 1.5 × 320 /
		// 160 = 3.
		return Screen.dpi == 0 ? scale : scale * Screen.dpi / 160f;
	}

	public static float RoundPixelScale()
	{
		float value = PixelScale(1);
		// Picks the supported scale nearest to PixelScale(1). On a tie the earlier entry wins, and
		// the list must hold at least one scale.
		float best = Control.SupportedScales[0];
		foreach (float s in Control.SupportedScales)
		{
			if (Mathf.Abs(s - value) < Mathf.Abs(best - value))
			{
				best = s;
			}
		}
		return best;
	}

	public static void SetLayerRecursively(GameObject go, int layer)
	{
		GameObjectExtensions.SetLayerRecursively(go, layer);
	}

	public static string GetAssetBundlesPath(string relativePath)
	{
		return Application.streamingAssetsPath + "/AssetBundles/" + relativePath;
	}
}
