using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.StarWalk
{
    public static class MeshHelper
    {
        /// <summary>
        /// A square of side size centred on the unit direction, facing the origin, north (y) up and
        /// turned by rotation degrees about the direction. The UVs cover uvSize from uvOffset.
        /// </summary>
        public static Mesh CreateSkyMesh(Vector3D direction, float size, float rotation, Vector2 uvOffset, Vector2 uvSize)
        {
            Vector3 forward = ((Vector3)direction).normalized;
            Quaternion turn = Quaternion.LookRotation(forward) * Quaternion.AngleAxis(rotation, Vector3.forward);
            Vector3 right = turn * Vector3.right * (size / 2);
            Vector3 up = turn * Vector3.up * (size / 2);
            var mesh = new Mesh();
            mesh.vertices = new Vector3[] { forward - right - up, forward + right - up, forward - right + up, forward + right + up };
            mesh.normals = new Vector3[] { -forward, -forward, -forward, -forward };
            mesh.uv = new Vector2[] {
                uvOffset,
                new Vector2(uvOffset.x + uvSize.x, uvOffset.y),
                new Vector2(uvOffset.x, uvOffset.y + uvSize.y),
                uvOffset + uvSize
            };
            mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
            mesh.RecalculateBounds();
            return mesh;
        }
    }
}
