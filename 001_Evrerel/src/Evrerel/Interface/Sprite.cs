using UnityEngine;

namespace Evrerel.Interface
{
	public class Sprite : Control
	{
		public Vector2 uv_size;
		public float uv_left;
		public float uv_top;

		public Material material
		{
			get { throw new System.NotImplementedException(); }
		}

		public void SetMaterial(Material m)
		{
			throw new System.NotImplementedException();
		}

		public void SetTexture(Texture t)
		{
			throw new System.NotImplementedException();
		}

		public void UpdateMesh()
		{
			throw new System.NotImplementedException();
		}
	}
}
