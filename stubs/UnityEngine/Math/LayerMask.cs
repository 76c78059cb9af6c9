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

		int mask;
		public int value { get { return mask; } set { mask = value; } }
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { LayerMask m; m.mask = i; return m; }

		public static int NameToLayer(string layerName)
		{
			int l;
			return layerName != null && layers.TryGetValue(layerName, out l) ? l : -1;
		}
	}
}
