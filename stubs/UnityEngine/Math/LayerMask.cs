// Engine stand-in: Unity engine LayerMask (fixed layer table), written from public documentation.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }, { "Info", 8 }, { "Glow", 9 }
		};

		public static int NameToLayer(string layerName)
		{
			int l;
			return layerName != null && layers.TryGetValue(layerName, out l) ? l : -1;
		}
	}
}
