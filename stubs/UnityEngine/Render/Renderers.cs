// Engine stand-in: Renderer, MeshRenderer, MeshFilter and Mesh; they keep their state and draw nothing.
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] shared = new Material[0];

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { Material[] m = shared.Length == 0 ? new Material[1] : (Material[])shared.Clone(); m[0] = value; shared = m; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])shared.Clone(); }
			set { shared = (Material[])(value ?? new Material[0]).Clone(); }
		}

		// The first read gives the renderer its own copy, named "<name> (Instance)", as the engine does.
		public Material material
		{
			get { return shared.Length > 0 ? Own(0) : null; }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get { return Enumerable.Range(0, shared.Length).Select(Own).ToArray(); }
			set { sharedMaterials = value; }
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

		public Mesh mesh
		{
			get
			{
				if (sharedMesh != null && !ReferenceEquals(sharedMesh.owner, this))
					sharedMesh = sharedMesh.Copy(this);
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];

		public void RecalculateBounds() { }

		public void Clear()
		{
			vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0];
			colors = new Color[0]; triangles = new int[0];
		}

		internal MeshFilter owner;

		internal Mesh Copy(MeshFilter owner)
		{
			return new Mesh
			{
				owner = owner, name = name + " Instance", vertices = (Vector3[])vertices.Clone(), normals = (Vector3[])normals.Clone(),
				uv = (Vector2[])uv.Clone(), colors = (Color[])colors.Clone(), triangles = (int[])triangles.Clone()
			};
		}
	}
}
