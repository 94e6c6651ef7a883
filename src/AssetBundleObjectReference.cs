/*
 * Holds a bundle name and asset name so callers can load a typed asset asynchronously through
 * BundlesManager.Instance. SpriteBundleReference fixes the type to Sprite.
 */
using System;
using UnityEngine;
using System.Threading.Tasks;

public class AssetBundleObjectReference<T> where T : UnityEngine.Object
{
    public string BundleName;
    public string AssetName;

    [SerializeField]
    private string _assetGuid = default; 

    public Task<T> LoadAssetFromBundle()
    {
        return BundlesManager.Instance.LoadAsset<T>(BundleName, AssetName);
    }
}

[System.Serializable]
public class SpriteBundleReference : AssetBundleObjectReference<Sprite> { }
