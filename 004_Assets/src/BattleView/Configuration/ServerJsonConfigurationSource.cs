using System;
using Alsanor.LitJSON;

namespace BattleView.Configuration
{
	/// <summary>
	/// Json configuration source of a mission: the map's data from the Assets/resource folder, by the mission's
	/// spawn point set and item data, and the battle's configuration from the configuration file the server sent; the
	/// shires' missions (their armies) from the user's world.
	/// </summary>
	public class ServerJsonConfigurationSource : LocalFileJsonConfigurationSource
	{
		/// <summary>
		/// Map, spawn points and item data come from resources under mapId; the configs come from
		/// the server's parsed file, written back to JSON so the same parsers read both sources.
		/// _armies is not set here. onDone runs before Load returns.
		/// </summary>
		public void Load(ParsedUserSession userSession, ParsedConfigFile configFile, string mapId, string spawnPointSetId, string itemDataId, Action onDone)
		{
			_map = loadJsonStringFromResource(LoadingConstants.GetMapData(mapId));
			_spawnData = loadJsonStringFromResource(LoadingConstants.GetMapGenericData(mapId, spawnPointSetId));
			_itemData = loadJsonStringFromResource(LoadingConstants.GetMapGenericData(mapId, itemDataId));
			_tileType = loadJsonStringFromResource(LoadingConstants.TERRAIN_TYPES);
			_scalarTables = JsonMapper.ToJson(configFile.scalarTables);
			_effects = JsonMapper.ToJson(configFile.effect_bundles);
			_unitsTemplates = JsonMapper.ToJson(configFile.regiment_templates);
			_regiments = JsonMapper.ToJson(configFile.regiments);
			_shires = JsonMapper.ToJson(userSession.user.world.shires);
			_battleConfig = JsonMapper.ToJson(configFile.battleconfig);
			onDone();
		}
	}
}
