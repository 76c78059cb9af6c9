/*
 * Texture resource that, when built with a texture-manager name, releases its reference in
 * TextureManager on disposal if it came from a streaming-assets or downloaded file.
 */
using Evrerel;
using UnityEngine;

namespace Evrerel
{
	public class LODTexture : LODSimpleResource<Texture> 
	{
		private bool isDisposed;
		private string nameForTextureManager;
		private int desiredSize;
		
		/// <summary>
		/// Leaves the texture-manager name null, so disposal never calls RemoveRef.
		/// </summary>
		public LODTexture(Texture texture, int? lod, LODResourceSourceTypes sourceTypeArg, AssetBundle assetBundleArg = null) : base(texture, lod, sourceTypeArg, assetBundleArg) 
		{}
		
		/// <summary>
		/// Builds without an asset bundle.
		/// </summary>
		public LODTexture(Texture texture, int? lod, LODResourceSourceTypes sourceTypeArg, string nameForTextureManagerArg, int desiredSizeArg) : base(texture, lod, sourceTypeArg) 
		{ 
			nameForTextureManager = nameForTextureManagerArg;
			desiredSize = desiredSizeArg;
		}
		
		protected override void Dispose(bool disposing) 
		{
		    if (isDisposed)
		        return;
			
			if (sourceType == LODResourceSourceTypes.StreamingAssetsFile || sourceType == LODResourceSourceTypes.DownloadableFile)
			{
				Dispatcher.Add(() =>
				{
					if (nameForTextureManager != null)
					{
						// LOD survives base Dispose, which clears only Asset.
						if (LOD != null)
						{
							TextureManager.Instance.RemoveRef(nameForTextureManager, desiredSize);
						}
					}
				});
			}
			
			base.Dispose(disposing);

			isDisposed = true;
		}
	}
}
