using System;
using UnityEngine;
using System.Linq;
using Alsanor.LitJSON;

namespace BattleView
{
    /// <summary>
    /// A class that loads the camera root system and sets up the camera for the current scene.
    /// </summary>
    public class CameraLoader : MonoBehaviour
    {
        /// <summary>
        /// Set only when the scene has no ArchieCameraSettings object; otherwise it stays null.
        /// </summary>
        private CoreGameCameraSettings _runtimeCameraSettings;

        /// <summary>
        /// Creates a root system from a specified prefab path.
        /// </summary>
        private RootSystems CreateArchieRootSys ()
        {
            var RootSysPrefab = ResourcesManager.Instance.Load (LoadingConstants.ARCHIE_CAMERA_ROOT_SYSTEM);

            var CameraRootSys = UnityEngine.Object.Instantiate (RootSysPrefab) as GameObject;
            CameraRootSys.name = "__CameraRootSystem";

            var rootSystems = CameraRootSys.GetComponent<RootSystems> ();
            return rootSystems;
        }

        /// <summary>
        /// Creates a new CameraSettings object from an Archie CameraSettings prefab.
        /// </summary>
        private CameraSettings CreateArchieCamSettings ()
        {
            var CameraPrefab = ResourcesManager.Instance.Load (LoadingConstants.ARCHIE_CAMERA_SETTINGS);
            var CameraSettings = UnityEngine.Object.Instantiate (CameraPrefab) as GameObject;

            CameraSettings.name = "__ArchieCameraSettings";
            var ArchieCamSettings = CameraSettings.GetComponent<CameraSettings> ();

            return ArchieCamSettings;
        }

        /// <summary>
        /// A function that takes a CoreGameCameraSettings object and converts it to an Archie CameraSettings.
        /// </summary>
        private CameraSettings ConvertCoreGameSettingsToArchieCamSettings (CoreGameCameraSettings coreSettings, Vec2 mapSize)
        {
            var ArchieCamSettings = CreateArchieCamSettings ();

            //set path coords
            ArchieCamSettings.PanArea = null;
            // World x follows mapSize.y with _panPerTileY, and z follows mapSize.x with
            // _panPerTileX. E.g. padding 2, both per-tile values 1, map 10 by 8: bottom-left (-3,
            // 1, -4), top-right (12, 1, 15).
            ArchieCamSettings.bottomLeftBoundary = new Vector3 (-coreSettings._panPaddingZoomedOut - (coreSettings._panPerTileY),
                                                                                                                    1.0f,
                                                                                                                   -coreSettings._panPaddingZoomedOut - coreSettings._panPerTileX * 2f);

            ArchieCamSettings.topRightBoundary = new Vector3((mapSize.y + 2.0f) * coreSettings._panPerTileY + coreSettings._panPaddingZoomedOut, 
																1.0f,
																(mapSize.x + 3.0f) * coreSettings._panPerTileX + coreSettings._panPaddingZoomedOut);			

            ArchieCamSettings.startingPosition = new Vector2((ArchieCamSettings.topRightBoundary.z + ArchieCamSettings.bottomLeftBoundary.z) / 2,
                                                                (ArchieCamSettings.topRightBoundary.x + ArchieCamSettings.bottomLeftBoundary.z) / 2);

            return ArchieCamSettings;
        }

        /// <summary>
        /// Loads the Archie camera root system prefab and sets it up to work properly in all scenes.
        /// </summary>
        public void Load ()
        {
            var ArchieCamSettingsObj = GameObject.Find ("ArchieCameraSettings");
            var MainCamera = GameObject.Find ("Main Camera");

            // Unity removes the object at the end of the frame, not at once.
            UnityEngine.Object.Destroy (MainCamera);

            var RootSystems = CreateArchieRootSys ();

            // A scene-placed settings object is used as is: no bounds are computed, Load is not
            // called here and the camera is not moved.
            if (ArchieCamSettingsObj) {
                RootSystems.CameraSettings = ArchieCamSettingsObj.GetComponent<CameraSettings> ();
            } else {
                // Needs a MapConfiguration and a CoreGameCameraSettings in the scene, since
                // FindObjectOfType returns null otherwise.
                var mapConfiguration = UnityEngine.Object.FindObjectOfType<MapConfiguration> ();
                var MapDimension = GetMapSize (mapConfiguration.MapName);

                _runtimeCameraSettings = UnityEngine.Object.FindObjectOfType<CoreGameCameraSettings> ();
                RootSystems.CameraSettings = ConvertCoreGameSettingsToArchieCamSettings(_runtimeCameraSettings, MapDimension);
                RootSystems.Load (); // now load cam

                // E.g. both per-tile values 1, map 10 by 8: (-1, 1, -1) and (10, 1, 7) give a
                // middle of (4.5, 1, 3).
                Vector3 topPos = new Vector3 (-_runtimeCameraSettings._panPerTileX, 1.0f, -_runtimeCameraSettings._panPerTileY);
                Vector3 bottomPos = new Vector3 (MapDimension.x * _runtimeCameraSettings._panPerTileX, 1.0f, (MapDimension.y - 1f) * _runtimeCameraSettings._panPerTileY);
				var middlePos = (topPos + bottomPos)* 0.5f;
                var NewVec = CameraUtils.PanToWorldPos(middlePos, new Vector2(.5f, .5f));
                CameraUtils.TeleportCameraTo (NewVec, RootSystems.CameraSettings.defaultZoom);
            }
        }

        /// <summary>
        /// Reads the map size from the map data that belongs to the given scene.
        /// </summary>
        Vec2 GetMapSize (string scenePath)
        {
            // Keeps the file name up to its first dot, e.g. "Maps/Forest.unity" gives "Forest".
            var path = scenePath.Split ('/');
            var name = path[path.Length - 1];
            name = name.Split ('.') [0];

            var MapDirectory = NamingConventions.Paths.MapDataPath (name);
            string jsonText = ResourcesManager.Instance.Load<TextAsset> (MapDirectory).text;
            jsonText = JsonMapper.ToObject (jsonText)["MapData"].ToString ();

            int[,] mapData = JsonMapper.ToObject<int[,]> (jsonText);

            // Rows become Vec2.x and columns Vec2.y, e.g. 10 rows of 8 give (10, 8).
            int rows = mapData.GetLength (0);
            int columns = mapData.GetLength (1);
            return new Vec2 (rows, columns);
        }
    }
}
