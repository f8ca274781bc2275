/// <summary>
/// Loads Unity assets from bundle files under the application's data folder, caching each opened
/// bundle by full path so later calls reuse it. Bundles are read only outside the editor or when
/// loadAssetFromBundles is set. An empty or null assetName returns the bundle's mainAsset;
/// otherwise the asset with that name and type T is loaded.
/// </summary>
public class AssetBundleLoader {
    private static System.Collections.Generic.Dictionary<string, UnityEngine.AssetBundle> assetBundleLoaded;
    
    public static bool loadAssetFromBundles;
    
    public AssetBundleLoader() {
    }
    
    static AssetBundleLoader() {
        assetBundleLoaded = new System.Collections.Generic.Dictionary<string, UnityEngine.AssetBundle>();
        loadAssetFromBundles = false;
    }

    public static UnityEngine.Object LoadBundle<T>(string url, string assetName, string assetPath) {
        UnityEngine.Object asset = null;
        if (UnityEngine.Application.isEditor && (loadAssetFromBundles == false)) {

        }
        else {
            string path = (UnityEngine.Application.dataPath + ("/" + url));
            if (!assetBundleLoaded.ContainsKey(path)) {
                UnityEngine.AssetBundle bundle = UnityEngine.AssetBundle.LoadFromFile(path);
                assetBundleLoaded.Add(path, bundle);
            }
            if ((assetName == string.Empty) || (assetName == null)) {
                asset = assetBundleLoaded[path].mainAsset;
            }
            else {
                asset = assetBundleLoaded[path].LoadAsset(assetName, typeof(T));
            }
        }
        return asset;
    }
}
