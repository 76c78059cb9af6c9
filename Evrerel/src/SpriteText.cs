using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A text control. Its lines wrap at the expected width (words are kept whole, each character
/// taking charWidth of the font size); its height is the line count times the line height.
/// </summary>
public class SpriteText : Colored
{
	public float fontSize = 20;
	const float charWidth = 0.5f;
	const float lineHeight = 1.2f;
	[SerializeField]
	string text = "";
	float expectedWidth = 0;

	public string Text
	{
		get { return text; }
		set
		{
			text = value == null ? "" : value;
			UpdateSize();
		}
	}

	public void SetExpectedWidth(float width)
	{
		expectedWidth = width;
		UpdateSize();
	}

	void UpdateSize()
	{
		float advance = fontSize * charWidth;
		int maxChars = expectedWidth > 0 ? Mathf.Max(1, (int)(expectedWidth / advance)) : int.MaxValue;
		List<string> lines = new List<string>();
		int longest = 0;
		foreach (string paragraph in text.Split('\n'))
		{
			string line = "";
			foreach (string word in paragraph.Split(' '))
			{
				string w = word;
				if (line.Length > 0 && line.Length + 1 + w.Length > maxChars)
				{
					lines.Add(line);
					line = "";
				}
				while (w.Length > maxChars)
				{
					lines.Add(w.Substring(0, maxChars));
					w = w.Substring(maxChars);
				}
				line = line.Length > 0 ? line + " " + w : w;
			}
			lines.Add(line);
		}
		foreach (string l in lines)
		{
			longest = Mathf.Max(longest, l.Length);
		}
		DesignSize = new Vector2(expectedWidth > 0 ? expectedWidth : longest * advance, lines.Count * fontSize * lineHeight);
	}
}
