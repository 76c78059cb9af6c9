/*
 * Material resource whose disposal hands destroying the material to Dispatcher, then runs the base
 * chain.
 */
using System.Collections;
using System.Collections.Generic;
using Evrerel;
using UnityEngine;

namespace Evrerel
{
	public class LODMaterial : LODComplexResource<Material> 
	{
		private bool isDisposed;
		
		public LODMaterial(Material material, int? lod, IEnumerable<System.IDisposable> childrenArg) : base(material, lod, childrenArg) {
		}

		protected override void Dispose(bool disposing) 
		{
		    if (isDisposed)
		        return;
			
			// The local copy keeps the material for the lambda after base Dispose has set Asset to
			// null.
			var material = Asset;

			Dispatcher.Add(() => UnityEngine.Object.Destroy(material));
			
			base.Dispose(disposing);

			isDisposed = true;
		}
	}
}
