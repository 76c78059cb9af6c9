using UnityEngine;

public static class GLExt
{
	/// <summary>
	/// Draws the current texture over the rect, in the coordinates of the loaded matrix.
	/// </summary>
	public static void DrawQuad(Rect pixelRect)
	{
		GL.Begin(GL.QUADS);
		GL.TexCoord2(0, 0);
		GL.Vertex3(pixelRect.xMin, pixelRect.yMin, 0);
		GL.TexCoord2(0, 1);
		GL.Vertex3(pixelRect.xMin, pixelRect.yMax, 0);
		GL.TexCoord2(1, 1);
		GL.Vertex3(pixelRect.xMax, pixelRect.yMax, 0);
		GL.TexCoord2(1, 0);
		GL.Vertex3(pixelRect.xMax, pixelRect.yMin, 0);
		GL.End();
	}
}
