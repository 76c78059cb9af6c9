/*
 * Mesh resource with no behaviour of its own; its unloading comes from LODSimpleResource.
 */
using Evrerel;
using UnityEngine;

namespace Evrerel
{
	public class LODMesh : LODSimpleResource<Mesh> 
	{
		public LODMesh(Mesh mesh, int? lod, LODResourceSourceTypes sourceTypeArg, AssetBundle assetBundleArg = null) : base(mesh, lod, sourceTypeArg, assetBundleArg) 
		{
		}
	}
}
