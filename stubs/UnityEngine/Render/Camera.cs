// Engine stand-in: Camera with real projection math (view space right-handed, -z forward); Render draws nothing
// but sends OnPreRender and OnRenderImage to the camera's enabled behaviours, as the engine does.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		RenderTexture target;

		public float fieldOfView { get; set; } = 60f;
		/// <summary>
		/// Near and far clip planes are fixed here, while Unity lets both be set.
		/// </summary>
		public float nearClipPlane { get; } = 0.3f;
		public float farClipPlane { get; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public int renderCount { get; private set; }

		public RenderTexture targetTexture
		{
			get { return target; }
			set { target = value; }
		}

		public Rect pixelRect
		{
			get
			{
				float w = target != null ? target.width : Screen.width, h = target != null ? target.height : Screen.height;
				Rect r = rect;
				return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
			}
		}

		public int pixelWidth { get { return (int)Math.Round(pixelRect.width); } }
		public int pixelHeight { get { return (int)Math.Round(pixelRect.height); } }

		/// <summary>
		/// The aspect ratio, projectionMatrix and worldToCameraMatrix are only derived here, while
		/// Unity also lets each be set as an override.
		/// </summary>
		public float aspect
		{
			get { return pixelHeight > 0 ? pixelWidth / (float)pixelHeight : 1f; }
		}

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (!orthographic)
					return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
				float s = orthographicSize, a = aspect;
				return Matrix4x4.Ortho(-s * a, s * a, -s, s, nearClipPlane, farClipPlane);
			}
		}

		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
				for (int j = 0; j < 4; j++)
					m[2, j] = -m[2, j];
				return m;
			}
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = worldToCameraMatrix.MultiplyPoint(position);
			Vector4 c = projectionMatrix * new Vector4(v.x, v.y, v.z, 1f);
			return new Vector3((c.x / c.w + 1f) * 0.5f, (c.y / c.w + 1f) * 0.5f, -v.z);
		}

		/// <summary>
		/// OnPreCull and OnPostRender are never sent here, though Unity sends both.
		/// </summary>
		public void Render()
		{
			MonoBehaviour[] behaviours = gameObject.components.OfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled).ToArray();
			foreach (MonoBehaviour b in behaviours) World.Call(b, "OnPreRender");
			renderCount++;
			RenderTexture source = RenderTexture.GetTemporary(pixelWidth, pixelHeight, 24);
			foreach (MonoBehaviour b in behaviours)
			{
				System.Reflection.MethodInfo m = World.FindMethod(b.GetType(), "OnRenderImage", 2);
				if (m != null && !b.destroyed) World.Invoke(m, b, new object[] { source, target });
			}
			RenderTexture.ReleaseTemporary(source);
		}

		/// <summary>
		/// The body is empty, so the buffers are ignored, while Unity renders into them.
		/// </summary>
		public void SetTargetBuffers(RenderBuffer colorBuffer, RenderBuffer depthBuffer) { }

	}
}
