/*
 * On first access, Instance parses the JSON text asset Data/Styles. Each colors entry becomes a
 * Color from four numbers, and each fontSizes entry becomes a float, both read with the invariant
 * culture. A missing colour key gives white.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The style table Resources/Data/Styles: colours ([r, g, b, a]) and font sizes by key, read on first use.
/// </summary>
public class Styles
{
	static Styles instance;
	Dictionary<string, Color> colors = new Dictionary<string, Color>();
	Dictionary<string, float> fontSizes = new Dictionary<string, float>();

	public static Styles Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new Styles(Resources.Load("Data/Styles") as TextAsset);
			}
			return instance;
		}
	}

	Styles(TextAsset asset)
	{
		// A missing asset, a missing section, or a colour with fewer than four values throws here,
		// on first use of Instance.
		var table = MiniJSON.Json.Deserialize(asset.text) as Dictionary<string, object>;
		foreach (var pair in (Dictionary<string, object>)table["colors"])
		{
			var c = (List<object>)pair.Value;
			colors[pair.Key] = new Color(Number(c[0]), Number(c[1]), Number(c[2]), Number(c[3]));
		}
		foreach (var pair in (Dictionary<string, object>)table["fontSizes"])
		{
			fontSizes[pair.Key] = Number(pair.Value);
		}
	}

	static float Number(object value)
	{
		return Convert.ToSingle(value, CultureInfo.InvariantCulture);
	}

	public Color ColorByKey(string key)
	{
		Color color;
		return colors.TryGetValue(key, out color) ? color : Color.white;
	}

	public float FontSizeByKey(string key)
	{
		float size;
		// Throws KeyNotFoundException for an unknown key when the table has no "default" entry.
		return fontSizes.TryGetValue(key, out size) ? size : fontSizes["default"];
	}
}
