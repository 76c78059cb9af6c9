// Engine stand-in: Renderer, MeshRenderer, MeshFilter and Mesh; they keep their state and draw nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] shared = new Material[0];

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { Material[] m = shared.Length == 0 ? new Material[1] : (Material[])shared.Clone(); m[0] = value; shared = m; }
		}

		// The first read gives the renderer its own copy, named "<name> (Instance)", as the engine does.
		public Material material
		{
			get { return shared.Length > 0 ? Own(0) : null; }
			set { sharedMaterial = value; }
		}

		Material Own(int i)
		{
			if (shared[i] != null && !ReferenceEquals(shared[i].owner, this))
			{
				Material[] m = (Material[])shared.Clone();
				m[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)", owner = this };
				shared = m;
			}
			return shared[i];
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		public Mesh mesh { set { sharedMesh = value; } }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];

		public void RecalculateBounds() { }
	}
}
