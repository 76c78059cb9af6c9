// Engine stand-in: Graphics and GL; nothing is drawn, only the render target and the GL matrix stack depth are kept.
namespace UnityEngine
{
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { RenderTexture.active = dest; }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { RenderTexture.active = dest; }
		public static void SetRenderTarget(RenderBuffer colorBuffer, RenderBuffer depthBuffer) { RenderTexture.active = colorBuffer.owner; }
	}

	public static class GL
	{
		public const int TRIANGLES = 4, TRIANGLE_STRIP = 5, QUADS = 7, LINES = 1;

		public static int matrixDepth { get; private set; }

		public static void PushMatrix() { matrixDepth++; }
		public static void PopMatrix() { if (matrixDepth > 0) matrixDepth--; }
		public static void LoadPixelMatrix() { }
		public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
		public static void LoadOrtho() { }
		public static void LoadIdentity() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Vertex(Vector3 v) { }
		public static void TexCoord2(float x, float y) { }
		public static void Color(Color c) { }

		internal static void ResetState() { matrixDepth = 0; }
	}
}
