// Stands in for Unity's engine (UnityEngine.AssetBundle): no bundles are downloaded here (WWW.assetBundle is
// null); a bundle's assets would load from the Resources folder by their names.
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            var request = new AssetBundleRequest { asset = Resources.Load<T>(name) };
            request.Complete();
            return request;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
