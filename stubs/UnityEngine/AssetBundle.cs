// Stand-in for the engine's AssetBundle, AssetBundleManifest, Hash128 and Caching: a bundle read
// from a file that exists, or downloaded, holds the scene of the host's scene list named as the
// bundle (a game's bundle is its scene), and no assets (nothing is unpacked here); a missing file gives null.
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
            return new AssetBundle { name = Path.GetFileName(path) };
        }
        public string[] GetAllScenePaths()
        {
            return SceneManagement.SceneManager.Names().Where(n => n.ToLowerInvariant() == name)
                .Select(n => "Assets/Scenes/" + n + ".unity").Take(1).ToArray();
        }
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
