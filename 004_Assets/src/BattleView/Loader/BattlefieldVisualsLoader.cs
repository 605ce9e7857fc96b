/*
 * Builds a battlefield's visuals in steps. It first starts terrain particle triggers, then finds
 * the scene root named after the map and loads the map's JSON asynchronously. The props listed in
 * the JSON are instantiated under that root by a coroutine, and the material swap runs only once
 * they are in place. Destroy forwards to both loaders.
 */
using System;
using Alsanor.LitJSON;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BattleView.Loader {
    public class BattlefieldVisualsLoader : MonoBehaviour {

        private DynamicPropertyLoader _dynamicPropertyLoader;
        private MapParticleLoader _mapParticleLoader;

        public void Load(string continent, string mapName, string visualSwapId, TimerController timerController) {
            _mapParticleLoader = new MapParticleLoader();
            _mapParticleLoader.LoadMapParticles(timerController);

            var sceneObjects = SceneManager.GetActiveScene().GetRootGameObjects();
            // This is null when no root object has the map's name.
            var rootObject = Array.Find(sceneObjects, obj => obj.name.Equals(mapName));
            LoadMapVisuals(continent, mapName, visualSwapId, rootObject, () => {

                if (MaterialSwitcher.Instance != null) {
                    MaterialSwitcher.Instance.LookForSwap(continent, visualSwapId, rootObject);
                }
            });
        }

        private void LoadMapVisuals(string continent, string mapName, string visualSwapId, GameObject rootObj, Action onFinish) {
            LoadMapData(mapName, file => {
                // On a missing file this stops without a warning, so onFinish and the material
                // swap never run.
                if (file == null) {
                    return;
                }

                var json = file.text;
                var jsonObject = JsonMapper.ToObject<ParsedMapVisualsInformation>(json);
                if (jsonObject == null) {
                    DebugLog.Warning("Battlefield Visuals can't load. Cannot find file for map \"{0}\"", mapName);
                    return;
                }
                
                _dynamicPropertyLoader = new DynamicPropertyLoader();
                // The coroutine runs on this component, so Unity stops it if this object is
                // disabled or destroyed.
                StartCoroutine(_dynamicPropertyLoader.LoadDynamicProperties(continent, visualSwapId, jsonObject.Props, rootObj, onFinish));
            });

        }

        private void LoadMapData(string mapName, Action<TextAsset> onLoaded) {
            var path = LoadingConstants.GetMapData(mapName);

            ResourcesManager.Instance.LoadAsync<TextAsset>(path, textAsset => {
                onLoaded.Invoke(textAsset);
            });
        }

        public void Destroy() {
            if (_dynamicPropertyLoader != null) {
                _dynamicPropertyLoader.Destroy();
            }

            if (_mapParticleLoader != null) {
                _mapParticleLoader.Destroy();
            }
        }
    }
}
