using UnityEngine;

namespace Evrerel.StarWalk
{
	public class SunSurfaceEffect : MonoBehaviour
	{
		public Color sunColor;
		public Color glowTint;
		public Transform sunTransform;
		public bool enableBlur;
		public bool enableShaft;
	}
}
