using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.StarWalk
{
	public static class MeshHelper
	{
		public static Mesh CreateSkyMesh(Vector3D direction, float size, float rotation, Vector2 uvOffset, Vector2 uvSize)
		{
			throw new System.NotImplementedException();
		}
	}
}
