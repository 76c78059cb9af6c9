/*
 * Plain property bags naming the places a resource may come from; the texture variant adds an
 * optional offset, scale and LOD.
 */
using Evrerel;
using UnityEngine;

namespace Evrerel
{
	public class LODResourceLoadParams
	{
		public string ServerPrefix { get; set; }

		public string UnityResourcePath { get; set; }
		public string StreamingAssetsAssetBundlePath { get; set; }
		public string StreamingAssetsFilePath { get; set; }

		public string ServerAssetBundleUri { get; set;  }
		public string ServerFileUri { get; set;  }

		public string DownloadAssetBundlePath { get; set;  }
		public string DownloadFilePath { get; set;  }
	}
	
	public class LODMaterialTextureLoadParams : LODResourceLoadParams
	{
		/// <summary>
		/// Nullable, so an unset value differs from a zero one.
		/// </summary>
		public Vector2? TextureOffset { get; set; }
		public Vector2? TextureScale { get; set; }
		public int? LOD { get; set; } 
	}
}
