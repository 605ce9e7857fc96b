/*
 * Holds the scene references for one shire on the world map and recolors its meshes from a
 * per-continent visual config. Refresh walks every asset renderer, finds the config entry whose Id
 * equals the lowercased key, and lets RefreshMesh choose a material. PVSE shires take their
 * material from the feature's unlock state. Other shires take one of four materials by
 * reachability and by whether a mission is set. The border is shown when the shire is reachable or
 * unlocked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WorldMap
{
    public class ShireView
    {
        public Collider collider;
        public Dictionary<string, Renderer> assets;
        public MeshRenderer border;
        public Transform tokenPosition;
        public Action<string> onTap;
        public Shire shire;
        public WorldMapElement element;
        public WorldMapShireFeedback mapFeedback;

        public void Refresh(WorldMapVisualConfig.WorldMapContinent mapConfig)
        {
            if (mapConfig != null)
            {
                foreach (KeyValuePair<string, Renderer> entry in assets)
                {
                    Renderer mesh = entry.Value;
                    String assetType = entry.Key;
                    // Null renderers are skipped.
                    if (mesh == null)
                    {
                        continue;
                    }

                    // Id matching is case-sensitive against the lowercased key. A key with no
                    // match yields null, which RefreshMesh logs as a warning.
                    WorldMapVisualConfig.WorldMapAsset config = Array.Find(mapConfig.Assets, ass => ass.Id == assetType.ToLower());

                    RefreshMesh(assetType, shire, mesh, config);
                }
                // Runs once after all meshes are recolored.
                border.gameObject.SetActive(shire._Reachable || shire._Unlocked);
            }
            else
            {
                DebugLog.Error("ShireView.Refresh has null mapConfig");
            }
        }

        private void RefreshMesh(String assetType, Shire shire, Renderer mesh, WorldMapVisualConfig.WorldMapAsset config)
        {
            if (config != null)
            {
                Material material = null;
                // PVSE shires ignore reachability and mission, and only check whether the feature
                // is unlocked.
                if (shire._Type.Equals("PVSE"))
                {
                    var pvsePresenter = GameFlowManager._ViewPresenter.PVSEPresenter;
                    if (pvsePresenter.IsFeatureUnlocked)
                        material = config.ReachableNoMissionMaterial;
                    else
                        material = config.UnreachableNoMissionMaterial;
                }
                else
                {
                    if (shire._Reachable)
                    {
                        if (shire._MissionId != null)
                        {
                            material = config.ReachableMissionMaterial;
                            // Only this branch assigns the border's materials, replacing the whole
                            // array with the loaded red border.
                            border.materials = new Material[] { ResourcesManager.Instance.Load(LoadingConstants.MAP_SHIREBORDER_RED) as Material };
                        }
                        else
                        {
                            material = config.ReachableNoMissionMaterial;
                        }
                    }
                    else
                    {
                        if (shire._MissionId != null)
                        {
                            material = config.UnreachableMissionMaterial;
                        }
                        else
                        {
                            material = config.UnreachableNoMissionMaterial;
                        }
                    }
                }
                // Assigns the shared material, so no per-renderer material copy is made.
                mesh.sharedMaterial = material;
            }
            else
            {
                DebugLog.Warning("No world map config for shire {0} asset {1}", shire._Id, assetType);
            }
        }
    }
}
