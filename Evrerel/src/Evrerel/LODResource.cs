/*
 * Base for level-of-detail assets: it holds the asset and an optional LOD and implements the
 * dispose pattern, which subclasses extend by overriding Dispose(bool).
 */
using Evrerel;
using UnityEngine;

namespace Evrerel {
	public abstract class LODResource<T> : System.IDisposable where T : class {
		public T Asset { get; private set; }
		public int? LOD { get; private set; }
	    private bool isDisposed;

		public LODResource(T asset, int? lod) {
			Asset = asset;
			LOD = lod;
		}

		~LODResource() {
			Dispose(false);
		}

		public void Dispose() {
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing) {
			if (isDisposed)
				return;

			// Only Asset is cleared; LOD stays readable.
			Asset = null;

			isDisposed = true;
		}
	}
}
