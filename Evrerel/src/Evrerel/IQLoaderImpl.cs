/*
 * Internal contract for a loader backend: it checks that files exist, loads and frees texture data
 * synchronously or not, resets, and registers callbacks by delegate name against an object held
 * through a GCHandle.
 */
namespace Evrerel
{
    internal interface IQLoaderImpl
    {
        bool FileExists(string str);
        bool LoadTextureData(TextureLoadItem item);
        bool LoadTextureDataSynch(TextureLoadItem item, out int width, out int height, out int format);
        bool LoadTexture(UnityEngine.Texture2D texture, bool mipmap, bool sync);
        bool FreeTexture(int textureID);
        bool Reset();
        void RegisterOnDataLoadedCallback(System.Runtime.InteropServices.GCHandle handle, string delegateFunction);
        void RegisterOnTextureLoadedCallback(System.Runtime.InteropServices.GCHandle handle, string delegateFunction);
    }
}
