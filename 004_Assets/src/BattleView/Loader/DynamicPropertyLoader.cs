/*
 * Places a map's props as a coroutine. It first starts async loads for every prefab not yet cached
 * and yields each frame until all of them report back. Then it instantiates each prop from the
 * cache under a new "DynamicMapElements" child of the root, applies the stored position, uniform
 * scale and yaw, static-batches the group, and calls onFinish.
 */
using System;
using System.Collections;
using UnityEngine;

namespace BattleView.Loader {
    public class DynamicPropertyLoader {
        public IEnumerator LoadDynamicProperties(string continent, string visualSwapId, ParsedDynamicMapElement[] props, GameObject rootObj, Action onFinish) {
            DynamicMapElement[] dynamicProps = ConvertFromDynamicPropConfig(props);
            
            var rootElement = new GameObject("DynamicMapElements");
            rootElement.transform.parent = rootObj.transform;
            var rootTransform = rootElement.transform;

            // Counts loads still pending. Two props with the same uncached path each start a load
            // and each add one here.
            var loading = 0;

            for (var i = 0; i < dynamicProps.Length; i++) {
                var propPath = GetPropPath(continent, visualSwapId, dynamicProps[i]._Type);
                if (!ResourcesManager.Instance.IsCached(propPath)) {
                    loading++;
                    ResourcesManager.Instance.LoadAsync<GameObject>(propPath, dontcare => {
                        // The callback decrements whether or not the asset arrived, so the wait
                        // below ends once every load has answered.
                        loading--;
                    });
                }
            }
            while (loading > 0) {
                 yield return null;
            }

            for (int i = 0; i < dynamicProps.Length; i++) {
                var propPath = GetPropPath(continent, visualSwapId, dynamicProps[i]._Type);
                // This synchronous load is meant to hit the cache filled by the loop above.
                var prefab = ResourcesManager.Instance.Load<GameObject>(propPath);

                var currentElement = dynamicProps[i];

                var go = UnityEngine.Object.Instantiate(prefab) as GameObject;

                var transform = go.transform;
                transform.parent = rootTransform;
                transform.localPosition = new Vector3(currentElement._PosX, currentElement._PosY, currentElement._PosZ);
                transform.localScale = Vector3.one * currentElement._Scale;
                // Only the Y rotation is applied, and it is set in world space.
                transform.eulerAngles = new Vector3(0, currentElement._RotY, 0);
                go.name = currentElement._Type;
            }

            // Combining happens after every prop is parented, so the whole set is batched
            // together.
            StaticBatchingUtility.Combine(rootElement);

            if (onFinish != null) {
                onFinish();
            }
        }

        private DynamicMapElement[] ConvertFromDynamicPropConfig(ParsedDynamicMapElement[] elementConfigs) {
            var props = new DynamicMapElement[elementConfigs.Length];
            for (int i = 0; i < elementConfigs.Length; i++) {
                props[i] = new DynamicMapElement(elementConfigs[i]);
            }

            return props;
        }

        private string GetPropPath(string continent, string visualSwapId, string propType) {
            string path;
            // A swap replacement from MaterialSwitcher wins when one exists; otherwise the default
            // prop path for the type is used.
            if (MaterialSwitcher.Instance == null || !MaterialSwitcher.Instance.TryFindPropReplacement(continent, visualSwapId, propType, out path)) {
                path = LoadingConstants.GetDynamicProp(propType);
            }
            return path;
        }

        public void Destroy() {
        }
    }
}
