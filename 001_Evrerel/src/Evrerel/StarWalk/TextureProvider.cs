using System;
using UnityEngine;

namespace Evrerel.StarWalk
{
	public class TextureProvider
	{
		public static TextureProvider Instance()
		{
			throw new NotImplementedException();
		}

		public Texture getDashTexture()
		{
			throw new NotImplementedException();
		}
	}
}
