/*
 * LoadFxListPrefabs loads each component's ability effects into _fxPrefabs, and PlayGeoFx spawns
 * them by ability name at the object's position. The lightning and crippling shot prefabs are
 * static: they are loaded from Resources on first use and shared by every instance. Crippling shot
 * instances are recorded per unit root in a static map, so RemoveGeoFxs can destroy them later;
 * lightning instances are not tracked. LoadFxListPrefabs must run before PlayGeoFx, otherwise
 * GetFx finds nothing and nothing is spawned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BattleView
{
    // The effects on a unit's model: those of its abilities (FXList, by ability name), and the hit effects of
    // lightning and crippling shot, loaded once; the crippling shot's stays on the unit until removed.
    public class GeoFxTrigger : MonoBehaviour
    {
        /// <summary>
        /// One FXList entry, set in the inspector: the ability name used as the key, and the
        /// Resources path of its effect prefab.
        /// </summary>
        [Serializable]
        public class FxInfo
        {
            public string Ability;
            public string Fx;
        }

        public FxInfo[] FXList;

        private readonly Dictionary<string, GameObject> _fxPrefabs = new Dictionary<string, GameObject>();

        private static GameObject _lightningHitFx;
        private static GameObject _cripplingShotHitFx;
        /// <summary>
        /// This map is static, so its entries outlive any one component. It is keyed by the unit
        /// root transform.
        /// </summary>
        private static readonly Dictionary<Transform, List<GameObject>> _geoFxs = new Dictionary<Transform, List<GameObject>>();

        public void LoadFxListPrefabs()
        {
            foreach (var info in FXList)
            {
                // A later entry with the same ability name replaces an earlier one, and a path
                // that loads nothing stores null.
                _fxPrefabs[info.Ability] = Resources.Load<GameObject>(info.Fx);
            }
        }

        public GameObject GetFx(string ability)
        {
            GameObject fx;
            // TryGetValue leaves fx null for an unknown ability.
            _fxPrefabs.TryGetValue(ability, out fx);
            return fx;
        }

        public void PlayGeoFx(string ability)
        {
            Spawn(GetFx(ability), transform.position, transform);
        }

        public static void PreloadLightningHitFx()
        {
            Preload(ref _lightningHitFx, LoadingConstants.PARTICLE_HIT_LIGHNING);
        }

        public static void PreloadCripplingShotHitFx()
        {
            Preload(ref _cripplingShotHitFx, LoadingConstants.PARTICLE_HIT_CRIPPLED_SHOT);
        }

        // At the target's position; kept under the parent when one is given.
        public static void SpawnLightningHitFx(Transform target, Transform parent)
        {
            // Loads the prefab on first use if no preload has run.
            PreloadLightningHitFx();
            Spawn(_lightningHitFx, target.position, parent);
        }

        public static void SpawnCripplingShotHitFx(Transform unitRoot)
        {
            PreloadCripplingShotHitFx();
            var fx = Spawn(_cripplingShotHitFx, unitRoot.position, unitRoot);
            // fx is null when the prefab failed to load, and nothing is recorded in that case.
            if (fx != null)
            {
                List<GameObject> fxs;
                if (!_geoFxs.TryGetValue(unitRoot, out fxs))
                {
                    fxs = new List<GameObject>();
                    _geoFxs[unitRoot] = fxs;
                }
                fxs.Add(fx);
            }
        }

        public static void RemoveGeoFxs(Transform unitRoot)
        {
            List<GameObject> fxs;
            if (_geoFxs.TryGetValue(unitRoot, out fxs))
            {
                foreach (var fx in fxs)
                {
                    Destroy(fx);
                }
                // Removing the key lets a later crippling shot start a fresh list.
                _geoFxs.Remove(unitRoot);
            }
        }

        private static void Preload(ref GameObject prefab, string path)
        {
            // The prefab is loaded only while it is still null, so repeated calls reuse the cached
            // prefab and a failed load is retried on the next call.
            if (prefab == null)
            {
                prefab = Resources.Load<GameObject>(path);
            }
        }

        private static GameObject Spawn(GameObject prefab, Vector3 position, Transform parent)
        {
            if (prefab == null)
            {
                return null;
            }
            var fx = Instantiate(prefab, position, Quaternion.identity);
            // A null parent leaves the effect at the scene root.
            fx.transform.parent = parent;
            return fx;
        }
    }
}
