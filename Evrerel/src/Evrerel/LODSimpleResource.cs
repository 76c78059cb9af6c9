/*
 * Wraps one Unity object from a known source; disposal unloads it from Unity resources when that
 * was the source and unloads any asset bundle through Dispatcher.
 */
using Evrerel;
using UnityEngine;

namespace Evrerel
{
	public class LODSimpleResource<T> : LODResource<T> where T : Object 
	{
		private bool isDisposed;
		protected LODResourceSourceTypes sourceType;
		private AssetBundle assetBundle;
		
		public LODSimpleResource(T asset, int? lod, LODResourceSourceTypes sourceTypeArg, AssetBundle assetBundleArg = null) : base(asset, lod) 
		{
			sourceType = sourceTypeArg;
			assetBundle = assetBundleArg;
		}
		
		protected override void Dispose(bool disposing) 
		{
			if (isDisposed)
				return;
			
			if (sourceType == LODResourceSourceTypes.UnityResources)
			{
				// Captured locally because base Dispose nulls Asset.
				T asset = Asset;
				Dispatcher.Add(() => UnityResourcesLoader.Unload(asset));
			}

			Dispatcher.Add(() =>
			{
				// The field is read when the action runs, and is cleared after the unload.
				if (assetBundle != null)
				{
					AssetLoader.UnloadBundle(assetBundle);
					assetBundle = null;
				}
			});

			base.Dispose(disposing);

			isDisposed = true;
		}
	}
}
