using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// A textured quad of the control's size. uv_size, uv_left and uv_top give the part of the texture
	/// shown, in units of the quad: u runs from uv_left / uv_size.x to (uv_left + 1) / uv_size.x, v
	/// likewise from the top.
	/// </summary>
	public class Sprite : Colored
	{
		public Vector2 uv_size = Vector2.one;
		public float uv_left;
		public float uv_top;
		Mesh mesh;

		MeshRenderer Renderer()
		{
			MeshRenderer r = GetComponent<MeshRenderer>();
			return r != null ? r : gameObject.AddComponent<MeshRenderer>();
		}

		public Material material
		{
			get { return Renderer().sharedMaterial; }
		}

		public void SetMaterial(Material m)
		{
			Renderer().sharedMaterial = m;
		}

		public void SetTexture(Texture t)
		{
			Material m = Renderer().material;
			if (m != null) {
				m.mainTexture = t;
			}
		}

		public override void OnLayout()
		{
			base.OnLayout();
			UpdateMesh();
		}

		public void UpdateMesh()
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter == null) {
				filter = gameObject.AddComponent<MeshFilter>();
			}
			if (mesh == null) {
				mesh = new Mesh();
				mesh.name = name;
				filter.sharedMesh = mesh;
			}
			Vector2 half = size * PixelScale / 2f;
			float u0 = uv_left / uv_size.x, u1 = (uv_left + 1f) / uv_size.x;
			float v1 = 1f - uv_top / uv_size.y, v0 = 1f - (uv_top + 1f) / uv_size.y;
			mesh.vertices = new Vector3[] {
				new Vector3(-half.x, -half.y, 0), new Vector3(half.x, -half.y, 0),
				new Vector3(-half.x, half.y, 0), new Vector3(half.x, half.y, 0) };
			mesh.uv = new Vector2[] { new Vector2(u0, v0), new Vector2(u1, v0), new Vector2(u0, v1), new Vector2(u1, v1) };
			mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
			mesh.RecalculateBounds();
		}
	}
}
