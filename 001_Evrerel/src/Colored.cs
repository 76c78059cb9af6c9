using UnityEngine;
using Evrerel.Interface;

public class Colored : Control
{
	public Color color;
	protected Color finalColor;
}
