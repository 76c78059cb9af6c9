// Engine stand-in: Material and Shader; they keep their colours, floats, textures, vectors and global keywords, nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		static readonly HashSet<string> keywords = new HashSet<string>();
		static readonly Dictionary<string, Texture> globalTextures = new Dictionary<string, Texture>();

		/// <summary>
		/// Any name yields a shader here, made on first request and reused afterwards; Unity
		/// returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!found.TryGetValue(name, out s))
				found[name] = s = new Shader { name = name };
			return s;
		}

		public static void EnableKeyword(string keyword) { keywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { keywords.Remove(keyword); }
		public static bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
		public static void SetGlobalTexture(string name, Texture value) { globalTextures[name] = value; }
		public static Texture GetGlobalTexture(string name) { Texture t; globalTextures.TryGetValue(name, out t); return t; }

		internal static void ResetState()
		{
			found.Clear();
			keywords.Clear();
			globalTextures.Clear();
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		internal Renderer owner;

		public Material(Shader shader) { this.shader = shader; name = ""; }
		public Material(Material source)
		{
			name = source.name;
			CopyPropertiesFromMaterial(source);
		}

		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		/// <summary>
		/// The offset and scale setters drop their value here; Unity stores them on the material.
		/// </summary>
		public Vector2 mainTextureOffset { set { } }
		public Vector2 mainTextureScale { set { } }

		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { Color c; colors.TryGetValue(name, out c); return c; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float f; floats.TryGetValue(name, out f); return f; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { Texture t; textures.TryGetValue(name, out t); return t; }
		public void SetVector(string name, Vector4 value) { vectors[name] = value; }
		public Vector4 GetVector(string name) { Vector4 v; vectors.TryGetValue(name, out v); return v; }
		public void SetTextureOffset(string name, Vector2 value) { }
		/// <summary>
		/// SetPass always reports success here and prepares nothing.
		/// </summary>
		public bool SetPass(int pass) { return true; }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			shader = mat.shader;
			Copy(mat.colors, colors); Copy(mat.floats, floats); Copy(mat.textures, textures); Copy(mat.vectors, vectors);
		}

		static void Copy<T>(Dictionary<string, T> from, Dictionary<string, T> to)
		{
			to.Clear();
			foreach (var kv in from)
				to[kv.Key] = kv.Value;
		}
	}
}
