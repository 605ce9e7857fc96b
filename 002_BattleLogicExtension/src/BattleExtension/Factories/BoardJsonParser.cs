/*
 * Builds a board from three JSON inputs: a tile-type table, per-cell map data and spawn points.
 * Tile types must be parsed before the map, because each map cell's id is looked up in that table.
 * Each cell becomes a TileConfiguration with its height, its rotation and a bonus taken from the
 * battle config by tile type.
 */
using BattleExtension;
using BattleExtension.Configuration;
using BattleExtension.Enumerations;
using System;
using System.Collections.Generic;

namespace BattleExtension.Factories
{
	public class BoardJsonParser : IBoardDefinition
	{
		private IBattleConfig gameConfig;
		/// <summary>
		/// Maps the type strings in the tile-type JSON to enum values; any other string throws
		/// KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<string, TileTypes> tileTypeMapping = new Dictionary<string, TileTypes> {
			{"default", TileTypes.Default},
			{"forest", TileTypes.Forest},
			{"empty", TileTypes.Empty},
			{"swamp", TileTypes.Swamp},
			{"village", TileTypes.Village},
			{"bridge", TileTypes.Bridge},
			{"tower", TileTypes.Tower},
		};
		
		private ITileDefinition[,] tiles;
		private List<ISpawnData> spawnData;
		private TileTypes[] tileTypes;
		
		private int width;
		private int height;
		
		public BoardJsonParser (string mapJson, string spawndataJson, string tileTypesJson, 
			IBattleConfig _gameConfig)
		{
			gameConfig = _gameConfig;

			parseTileTypes(tileTypesJson);
			parseMapData (mapJson);
			parseSpawnData (spawndataJson);
		}

		public int Width {
			get {
				return width;
			}
		}
		
		public int Height {
			get {
				return height;
			}
		}
		
		public ITileDefinition[,] Tiles {
			get {
				return tiles;
			}
		}
		
		public IEnumerable<ISpawnData> SpawnData {
			get {
				return spawnData;
			}
		}
		
		private TileRotation mapDataRotationToTileRotation(int rotation)
		{
			// Adding 6 brings small negative input into range, e.g. -1 gives 5 and 7 gives 1;
			// input below -6 still yields a negative value.
			return (TileRotation)((rotation + 6) % 6);
		}

		private void parseTileTypes (string tileTypesJson)
		{
			var tileTypesData = LitJsonBL.JsonMapper.ToObject(tileTypesJson);
			// Indexed by tile id, so ids must lie between 0 and the entry count. For example,
			// three entries with ids 1 to 3 fit in length 4, and unlisted slots keep the enum's
			// zero value.
			tileTypes = new TileTypes[tileTypesData.Count + 1];
			for (int i = 0; i < tileTypesData.Count; i++)
			{
				tileTypes[(int)tileTypesData[i]["id"]] = tileTypeMapping[(string)tileTypesData[i]["type"]];
			}
		}
		
		private void parseSpawnData (string json)
		{
			var sourceData = LitJsonBL.JsonMapper.ToObject<NewParsedSpawnData[]>(json);			
			spawnData = new List<ISpawnData>();
			foreach (NewParsedSpawnData data in sourceData)
			{
				SpawnConfiguration spawn = new SpawnConfiguration();
				spawn.Player = data.Player;
				spawn.Index = data.Index;
				spawn.X = data.Col;
				spawn.Y = data.Row;
				spawnData.Add(spawn);
			}
		}
		
		private double getTileBonusForType(TileTypes type)
		{
			switch(type)
			{
			case TileTypes.Forest:
				// Forest tiles get the reduction as a negative bonus, villages get a positive heal
				// bonus, and other tiles get zero.
				return -gameConfig.ForestDamageReduction;
			case TileTypes.Village:
				return gameConfig.VillageHealBonus;
			default:
				return 0.0f;
			}
		}
		
		private void parseMapData (string json)
		{
			var sourceData = LitJsonBL.JsonMapper.ToObject<NewParsedMapData>(json);
			width = sourceData.MapData.GetLength(0);
			// Height is taken from the first row only, so every row must be at least that long.
			height = sourceData.MapData[0].GetLength(0);
			
			tiles = new ITileDefinition[width, height];
			for (int i = 0; i < width; i++)
			{
				for (int j = 0; j < height; j++)
				{
					var appearance = sourceData.Appearance[i][j];
					// Each appearance entry is keyed true or false, and the true entry wins when
					// both are present; element 1 of the chosen entry is the rotation.
					int rotation = appearance.ContainsKey("true") ? appearance["true"][1] : appearance["false"][1]; 
					TileTypes type = tileTypes[sourceData.MapData[i][j]];
					tiles[i, j] = new TileConfiguration(type, sourceData.HeightData[i][j], mapDataRotationToTileRotation(rotation),
						sourceData.MapData[i][j], getTileBonusForType(type));
				}
			}
		}
	}
}
