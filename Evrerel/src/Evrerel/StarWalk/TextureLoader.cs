using System;
using UnityEngine;

namespace Evrerel.StarWalk
{
    public static class TextureLoader
    {
        /// <summary>
        /// Gives the texture assetName of the bundle and the bundle, which the caller unloads. Without
        /// the bundle or the texture both are null.
        /// </summary>
        public static void LoadTextureFromBundle(string bundlePath, string assetName, Action<Texture2D, AssetBundle> loaded)
        {
            LoadManager.LoadAsset(bundlePath, delegate (AssetBundle bundle)
            {
                Texture2D texture = bundle != null ? bundle.LoadAsset(assetName) as Texture2D : null;
                if (texture == null && bundle != null)
                {
                    bundle.Unload(true);
                    bundle = null;
                }
                loaded(texture, bundle);
            });
        }
    }
}
