using UnityEngine;

public static class GLExt
{
	public static void DrawQuad(Rect pixelRect)
	{
		throw new System.NotImplementedException();
	}
}
