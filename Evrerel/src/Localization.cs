using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, object> strings;

	// The string for the key in Resources/Localization/English.json, or the key itself when there is none.
	public static string Localize(string key)
	{
		if (strings == null)
		{
			var asset = Resources.Load("Localization/English") as TextAsset;
			strings = (asset != null ? MiniJSON.Json.Deserialize(asset.text) as Dictionary<string, object> : null) ?? new Dictionary<string, object>();
		}
		object value;
		return strings.TryGetValue(key, out value) ? value as string : key;
	}
}
