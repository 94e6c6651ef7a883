using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Loads assets by bundle and asset name for AssetBundleObjectReference. The game ships no asset
/// bundles, so a bundle is looked up as a Resources folder of that name; results are cached.
/// </summary>
public class BundlesManager : Singleton<BundlesManager>
{
    readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

    public Task<T> LoadAsset<T>(string bundleName, string assetName) where T : Object
    {
        string path = bundleName + "/" + assetName;
        if (!loaded.TryGetValue(path, out Object asset) || asset == null)
        {
            asset = Resources.Load<T>(path);
            if (asset == null)
                Debug.LogError($"Asset {assetName} not found in bundle {bundleName}");
            else
                loaded[path] = asset;
        }
        return Task.FromResult(asset as T);
    }
}
