// Stands in for Unity's engine (UnityEngine.AssetBundle): no bundles are downloaded here; a bundle's assets
// are loaded from the Resources folder by their names.
using System;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public Object LoadAsset(string name)
        {
            return Resources.Load(name);
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return Resources.Load<T>(name);
        }

        public Object LoadAsset(string name, Type type)
        {
            return Resources.Load(name, type);
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var request = new AssetBundleRequest { asset = Resources.Load(name, type) };
            request.Complete();
            return request;
        }

        public bool Contains(string name)
        {
            return Resources.Load(name) != null;
        }

        public string[] GetAllAssetNames()
        {
            return new string[0];
        }

        public string[] GetAllScenePaths()
        {
            return new string[0];
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }

        public static AssetBundle LoadFromFile(string path)
        {
            return null;
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            return null;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
