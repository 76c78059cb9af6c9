using System;
using UnityEngine;

namespace Evrerel.StarWalk
{
    public static class LoadManager
    {
        /// <summary>
        /// Opens the bundle at bundlePath and hands it over on the next frame; a missing bundle gives null.
        /// </summary>
        public static void LoadAsset(string bundlePath, Action<AssetBundle> loaded)
        {
            Dispatcher.Add(delegate
            {
                loaded(AssetBundle.LoadFromFile(bundlePath));
            });
        }
    }
}
