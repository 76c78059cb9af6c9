using System;
using UnityEngine;

namespace Evrerel.StarWalk
{
	public static class TextureLoader
	{
		public static void LoadTextureFromBundle(string bundlePath, string assetName, Action<Texture2D, AssetBundle> loaded)
		{
			throw new NotImplementedException();
		}
	}
}
