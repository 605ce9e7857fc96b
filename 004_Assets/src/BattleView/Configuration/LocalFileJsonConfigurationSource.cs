using BattleExtension.Configuration;
using UnityEngine;

namespace BattleView.Configuration
{
	/// <summary>
	/// Json configuration source, getting all data from  Assets/resource folder
	/// </summary>
    public class LocalFileJsonConfigurationSource: IJsonConfigurationSource
    {

        /// <summary>
        /// Each field stays empty until Load sets it, and becomes null if its resource is missing.
        /// </summary>
        protected string _map = string.Empty;
        protected string _spawnData = string.Empty;
        protected string _itemData = string.Empty;
        protected string _tileType = string.Empty;
        protected string _scalarTables = string.Empty;
        protected string _effects = string.Empty;
        protected string _unitsTemplates = string.Empty;
        protected string _regiments = string.Empty;
        protected string _armies = string.Empty;
        /// <summary>
        /// Load never sets _shires, so GetShires returns an empty string from this class;
        /// ServerJsonConfigurationSource fills it.
        /// </summary>
        protected string _shires = string.Empty;
        protected string _battleConfig = string.Empty;

        public LocalFileJsonConfigurationSource()
        {
        }
            /// <summary>
            /// Load the map with the given name from the file.
            /// </summary>
            /// <param name="mapName">Map name.</param>
            public void Load(string mapName)
        {
            // Map, spawn and item data follow the map name; the rest are the same files for every
            // map. Calling Load again replaces all of them.
            _map = loadJsonStringFromResource(LoadingConstants.GetMapData(mapName));
            _spawnData = loadJsonStringFromResource(LoadingConstants.GetMapSpawnData(mapName));
            _itemData = loadJsonStringFromResource(LoadingConstants.GetMapItemData(mapName));
            _tileType = loadJsonStringFromResource(LoadingConstants.TERRAIN_TYPES);
            _scalarTables = loadJsonStringFromResource(LoadingConstants.CONFIGS_SCALARTABLES);
            _effects = loadJsonStringFromResource(LoadingConstants.CONFIGS_EFFECTS);
            _unitsTemplates = loadJsonStringFromResource(LoadingConstants.CONFIGS_REGIMENT_TEMPLATES);
            _regiments = loadJsonStringFromResource(LoadingConstants.CONFIGS_REGIMENTS);
            _armies = loadJsonStringFromResource(LoadingConstants.CONFIGS_ARMIES);
            _battleConfig = loadJsonStringFromResource(LoadingConstants.CONFIGS_BATTLECONFIG);
        }



            /// <summary>
            /// Return the loaded map as json string
            /// </summary>
            /// <returns>loaded map.</returns>
            public string GetMap()
        {
            return _map;
        }

        /// <summary>
        /// Return the loaded shires as json string
        /// </summary>
        /// <returns>loaded shires.</returns>
        public string GetShires()
        {
            return _shires;
        }



        /// <summary>
        /// Return the loaded spawn data as json string
        /// </summary>
        /// <returns>loaded spawn data.</returns>
        public string GetSpawnData()
        {
            return _spawnData;
        }



        /// <summary>
        /// Return the loaded item data file as json string
        /// </summary>
        /// <returns>loaded item data.</returns>
        public string GetItemData()
        {
            return _itemData;
        }



        /// <summary>
        /// Return the loaded tile data as json string
        /// </summary>
        /// <returns>loaded tile data.</returns>
        public string GetTileType()
        {
            return _tileType;
        }


        /// <summary>
        /// Gets the text from the scalarTables JSON file
        /// </summary>
        /// <returns>The scalarTables text</returns>
        public string GetScalarTables() {
            return _scalarTables;
        }

        /// <summary>
        /// Gets the text from the Effects JSON file
        /// </summary>
        /// <returns>The Effects text</returns>
        public string GetEffects()
        {
            return _effects;
        }

        /// <summary>
        /// Gets the text from the Units Templates JSON file
        /// </summary>
        /// <returns>The Unit templates text.</returns>
        public string GetUnitTemplates() {
            return _unitsTemplates;
        }

        /// <summary>
        /// Gets the text from the regiments file
        /// </summary>
        /// <returns>The regiments text.</returns>
        public string GetRegiments() {
            return _regiments;
        }

        /// <summary>
        /// Gets the text from the armies file
        /// </summary>
        /// <returns>The armies text.</returns>
        public string GetArmies() {
            return _armies;
        }
        
        /// <summary>
        /// Gets the text from the battleConfig file
        /// </summary>
        /// <returns>The battleConfig text.</returns>
        public string GetBattleConfig() {
            return _battleConfig;
        }

        /// <summary>
        /// Returns the asset's text, or null when ResourcesManager finds nothing at path; the
        /// getters then hand that null on.
        /// </summary>
        protected string loadJsonStringFromResource(string path)
        {
            TextAsset _JsonText = ResourcesManager.Instance.Load<TextAsset>(path);
			if( _JsonText == null )
			{
				return null;
			}
			
            string JsonText = _JsonText.text;
            // The text is read out first, then the TextAsset is unloaded so the asset itself isn't
            // kept loaded; the string outlives it.
            Resources.UnloadAsset(_JsonText);
            return JsonText;
        }
    }
}
