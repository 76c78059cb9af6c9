/*
 * Where a resource comes from: Unity resources, streaming assets, downloads or local storage.
 */
namespace Evrerel
{
    public enum ResourceSourceType
    {
        UnityResource,
        StreamingAssetsFile,
        StreamingAssetsAssetBundle,
        DownloadableFile,
        DownloadableAssetBundle,
        LocalFile,
        LocalAssetBundle
    }
}
