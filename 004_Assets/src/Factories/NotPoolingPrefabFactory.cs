/*
 * GetInstance hands out a new copy on every call and wires the copy's Dispose to
 * OnDisposeRequested, which destroys the copy's whole game object, so nothing outlives its
 * disposal.
 */
using UnityEngine;

namespace Factories
{
    /// <summary>
    /// Loads the prefab each time through the resources manager and destroys the instance when it is disposed.
    /// </summary>
    public class NotPoolingPrefabFactory : IPrefabFactory
    {
        readonly IResourcesManager resourcesManager;

        /// <summary>
        /// One counter is shared by all paths, so names run on over the factory's life: a prefab
        /// "Tree" made as the third instance overall is named "Tree_3".
        /// </summary>
        private int counter;

        public NotPoolingPrefabFactory(IResourcesManager resourcesManager)
        {
            this.resourcesManager = resourcesManager;
        }

        public T GetInstance<T>(string path) where T : FactoryPrefab
        {
            GameObject prefab = resourcesManager.Load<GameObject>(path);
            if (prefab == null)
            {
                DebugLog.Error("Cannot load prefab '{0}'", path);
                return null;
            }

            GameObject instance = Object.Instantiate(prefab);
            instance.name = prefab.name + "_" + (++counter);
            T component = instance.GetComponent<T>();
            // The instance is destroyed before returning null, so a prefab without T leaves no
            // stray object in the scene.
            if (component == null)
            {
                DebugLog.Error("The gameobject at path \"{0}\" doesn't have the component {1}", path, typeof(T));
                Object.Destroy(instance);
                return null;
            }
            component.OnDisposeRequest += OnDisposeRequested;
            return component;
        }

        private void OnDisposeRequested(FactoryPrefab objectToDispose)
        {
            if (objectToDispose != null && objectToDispose.gameObject != null)
            {
                Object.Destroy(objectToDispose.gameObject);
            }
        }
    }
}
