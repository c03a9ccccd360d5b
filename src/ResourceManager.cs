/*
 * Keeps each asset bundle's assets and dependencies as its manifest lists them, loads bundles from
 * persistentDataPath (dependencies first, each bundle once) and finds assets among the loaded ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ResourceManager {

    private static ResourceManager instance;

    public bool isAssetLoadedFinished = false;

    private Dictionary<string, string[]> bundleAssets = new Dictionary<string, string[]>();

    private Dictionary<string, string[]> bundleDependencies = new Dictionary<string, string[]>();

    private Dictionary<string, AssetBundle> loadedBundles = new Dictionary<string, AssetBundle>();

    public static ResourceManager GetInstance() {
        if (instance == null) {
            instance = new ResourceManager();
        }
        return instance;
    }

    public void StoreAssetBundleInfo(string bundleName, string[] assets, string[] dependencies) {
        bundleAssets[bundleName] = assets;
        bundleDependencies[bundleName] = dependencies;
    }

    public void LoadAssetBundle(string bundleName, Action<string> onLoaded) {
        LoadBundle(bundleName);
        onLoaded(bundleName);
    }

    private void LoadBundle(string bundleName) {
        if (loadedBundles.ContainsKey(bundleName)) {
            return;
        }
        string[] dependencies;
        if (bundleDependencies.TryGetValue(bundleName, out dependencies)) {
            foreach (string dependency in dependencies) {
                LoadBundle(dependency);
            }
        }
        AssetBundle bundle = AssetBundle.LoadFromFile(Application.persistentDataPath + "/" + bundleName);
        if (bundle == null) {
            Debug.LogError("AssetBundle不存在：" + bundleName);
            return;
        }
        loadedBundles.Add(bundleName, bundle);
    }

    // Stored asset names are lower case paths such as assets/prefabs/name.prefab.
    public GameObject LoadAsset(string name) {
        foreach (KeyValuePair<string, AssetBundle> loaded in loadedBundles) {
            string[] assets;
            if (!bundleAssets.TryGetValue(loaded.Key, out assets)) {
                continue;
            }
            foreach (string asset in assets) {
                if (Path.GetFileNameWithoutExtension(asset) == name.ToLower()) {
                    return loaded.Value.LoadAsset<GameObject>(asset);
                }
            }
        }
        return null;
    }
}
