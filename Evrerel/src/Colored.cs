using UnityEngine;
using Evrerel.Interface;

/// <summary>
/// A control with a colour. finalColor is the colour times the final alpha; it is given to the
/// renderer's material on each layout.
/// </summary>
public class Colored : Control
{
	public Color color = Color.white;
	// The key of its colour (and, for a text, its font size) in Styles; ChangeStyleRecursively applies it.
	public string styleKey;
	protected Color finalColor;

	public override void OnLayout()
	{
		finalColor = color * finalAlpha;
		Renderer r = GetComponent<Renderer>();
		if (r != null && r.sharedMaterial != null)
		{
			r.material.color = finalColor;
		}
	}
}
