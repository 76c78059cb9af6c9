using System;
using UnityEngine;

public static class TransformExtensions
{
	// Gives every coloured control under root (inactive ones too) the colour of its style key, and every
	// text the font size of its key; controls without a key keep theirs.
	public static void ChangeStyleRecursively(this Transform root, Func<string, Color> colorByKey, Func<string, float> fontSizeByKey)
	{
		Colored colored = root.GetComponent<Colored>();
		if (colored != null && !string.IsNullOrEmpty(colored.styleKey)) {
			colored.color = colorByKey(colored.styleKey);
			SpriteText text = colored as SpriteText;
			if (text != null) {
				text.fontSize = fontSizeByKey(colored.styleKey);
				text.Text = text.Text;
			}
		}
		foreach (Transform child in root) {
			child.ChangeStyleRecursively(colorByKey, fontSizeByKey);
		}
	}
}
