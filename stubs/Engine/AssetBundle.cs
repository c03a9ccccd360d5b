// Stand-in for the Unity engine's AssetBundle: the engine's bundle format is not rebuilt, so a
// bundle is any file that exists, and an asset is a blank placeholder named after it.
using System.IO;

namespace UnityEngine {
    public class AssetBundle : Object {
        public static AssetBundle LoadFromFile(string path) {
            if (!File.Exists(path)) {
                return null;
            }
            Debug.Log("AssetBundle loaded: " + path);
            return new AssetBundle { name = Path.GetFileName(path) };
        }

        public T LoadAsset<T>(string name) where T : Object {
            return new GameObject(Path.GetFileNameWithoutExtension(name), false) as T;
        }
    }
}
