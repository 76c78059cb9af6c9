using System;
using UnityEngine;

namespace Evrerel.StarWalk
{
	public static class LoadManager
	{
		public static void LoadAsset(string bundlePath, Action<AssetBundle> loaded)
		{
			throw new NotImplementedException();
		}
	}
}
