// Stand-in for the engine's AssetBundle, AssetBundleManifest, Hash128 and Caching: a bundle read
// from a file that exists holds no scenes or assets (nothing is unpacked here); a missing file gives null.
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
            return new AssetBundle { name = Path.GetFileName(path) };
        }
        public string[] GetAllScenePaths() { return new string[0]; }
        public T LoadAsset<T>(string name) where T : Object { return null; }
        public void Unload(bool unloadAllLoadedObjects) { Destroy(this); }
    }

    public class AssetBundleManifest : Object
    {
        public Hash128 GetAssetBundleHash(string assetBundleName) { return default(Hash128); }
    }

    public struct Hash128
    {
        public override string ToString() { return "00000000000000000000000000000000"; }
    }

    public static class Caching
    {
        public static bool ClearCache() { return true; }
    }
}
