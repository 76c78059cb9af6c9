/*
 * Keeps one lazily created shared instance that hands out the dash texture from Resources.
 */
using UnityEngine;

namespace Evrerel.StarWalk
{
    public class TextureProvider
    {
        static TextureProvider instance;

        public static TextureProvider Instance()
        {
            if (instance == null)
            {
                instance = new TextureProvider();
            }
            return instance;
        }

        /// <summary>
        /// The dash pattern laid along the constellation lines.
        /// </summary>
        public Texture getDashTexture()
        {
            // Each call goes through Resources.Load again. The result is null if Textures/Dash is
            // missing or is not a Texture.
            return Resources.Load("Textures/Dash") as Texture;
        }
    }
}
