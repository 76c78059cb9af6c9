using UnityEngine;

namespace Evrerel.StarWalk
{
	// The star glow image effect of the info camera; the star models set its fields.
	public class SunSurfaceEffect : MonoBehaviour
	{
		public Color sunColor;
		public Color glowTint;
		public Transform sunTransform;
		public bool enableBlur;
		public bool enableShaft;

		void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			Graphics.Blit(source, destination);
		}
	}
}
