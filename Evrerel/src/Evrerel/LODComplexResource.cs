/*
 * A resource that also owns a set of child disposables, disposing each child on explicit disposal
 * before letting the base class clear the asset.
 */
using System.Collections;
using System.Collections.Generic;
using Evrerel;
using UnityEngine;

namespace Evrerel
{
	public class LODComplexResource<T> : LODResource<T> where T : class 
	{
		private IEnumerable<System.IDisposable> children;
		private bool isDisposed;
		
		public LODComplexResource(T asset, int? lod, IEnumerable<System.IDisposable> childrenArg) : base(asset, lod) 
		{
			children = childrenArg;
		}
		
		protected override void Dispose(bool disposing) 
		{
		    if (isDisposed)
		        return;

			// Children are skipped on the finalizer path, where disposing is false.
			if (disposing && children != null) 
			{
				foreach (System.IDisposable child in children) 
				{
					child.Dispose();
				}
			}

			base.Dispose(disposing);
			
			isDisposed = true;
		}
	}
}
