/*
 * Builds a board definition from four JSON strings: tile type ids, the tile grid, placed items and
 * spawn points. The constructor parses tile types first because parseMapData looks up each grid
 * value in that table. It also stores the battle config before parsing because each tile's bonus
 * is read from it. The result is a width-by-height array of tile configurations plus lists of
 * spawn and item positions.
 */
using BattleExtension.Enumerations;
using System.Collections.Generic;
using Alsanor.LitJSON;

namespace BattleExtension.Configuration
{

    public class BoardJsonParser : IBoardDefinition
    {
        private IBattleConfig gameConfig;

        private ITileDefinition[,] tiles;
        private List<ISpawnData> spawnData;
        private List<IItemData> itemData;
        private TileTypes [] tileTypes;

        public BoardJsonParser(string mapJson, string spawndataJson, string itemdataJson, string tileTypesJson, IBattleConfig _gameConfig)
        {
            gameConfig = _gameConfig;

            parseTileTypes(tileTypesJson);
            parseMapData(mapJson);
            parseItemData(itemdataJson);
            parseSpawnData(spawndataJson);
        }

        /// <summary>
        /// Keys are the exact lowercase strings expected in the tile types JSON; any other string
        /// makes parseTileTypes throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, TileTypes> tileTypeMapping = new Dictionary<string, TileTypes>
        {
            { "default", TileTypes.Default },
            { "forest", TileTypes.Forest },
            { "empty", TileTypes.Empty },
            { "swamp", TileTypes.Swamp },
            { "village", TileTypes.Village },
            { "bridge", TileTypes.Bridge },
            { "tower", TileTypes.Tower },
        };

        int width = 0;
        public int Width { get { return width; } }

        int height = 0;
        public int Height { get { return height; } }

        public ITileDefinition[,] Tiles { get { return tiles; } }

        public IEnumerable<ISpawnData> SpawnData { get { return spawnData; } }

        public IEnumerable<IItemData> ItemData { get { return this.itemData; } }
        /// <summary>
        /// Folds any integer into 0..5, and adding angles before the second modulo handles
        /// negatives: -1 gives ((-1 % 6) + 6) % 6 = 5, and 7 gives 1.
        /// </summary>
        private TileRotation mapDataRotationToTileRotation (int rotation)
        {
            int angles = 6;
            return (TileRotation)(((rotation % angles) + angles) % angles);
        }

        private void parseTileTypes (string tileTypesJson)
        {
            JsonData tileTypesArray =  JsonMapper.ToObject(tileTypesJson);

            // The array is sized one past the entry count and indexed by each entry's id, so ids
            // must lie in 0..Count. With ids 1..3, slots 1 to 3 are filled and slot 0 keeps the
            // enum's zero value, as does any grid value whose id was never listed.
            tileTypes = new TileTypes[tileTypesArray.Count + 1];

            for (var j = 0; j < tileTypesArray.Count; j++)
            {
                tileTypes[(int)tileTypesArray[j]["id"]] = tileTypeMapping[(string)tileTypesArray[j]["type"]];
            }

        }

        private void parseSpawnData (string json)
        {
            NewParsedSpawnData[] spawnDataArray = JsonMapper.ToObject<NewParsedSpawnData[]>(json);

            this.spawnData = new List<ISpawnData>();

            foreach (var d in spawnDataArray) {
                SpawnConfiguration sc = new SpawnConfiguration();
                sc.Player = d.Player;
                sc.Index = d.Index;
                sc.X = d.Col;
                sc.Y = d.Row;
                this.spawnData.Add(sc);
            }
        }

        private void parseItemData (string json)
        {


            // Items are optional: null or empty JSON leaves itemData null, so ItemData then
            // returns null rather than an empty sequence.
            if(json != null && json.Length > 0)
            {
                NewParsedItemData[] itemDataArray = JsonMapper.ToObject<NewParsedItemData[]>(json);

                this.itemData = new List<IItemData>();

                foreach (var d in itemDataArray) {
                    TileItemConfiguration ic = new TileItemConfiguration();
                    ic.Id = d.ItemId;
                    ic.X = d.Col;
                    ic.Y = d.Row;
                    this.itemData.Add(ic);
                }
            }
        }

        private double getTileBonusForType (TileTypes type)
        {
            switch (type)
            {
                // Forest returns the damage reduction negated, so with MockGameConfig a forest
                // tile gets -0.37. Swamp falls through to default and gets 0.0 here.
                case TileTypes.Forest:
                    return -gameConfig.ForestDamageReduction;
                case TileTypes.Village:
                    return gameConfig.VillageHealBonus;
                case TileTypes.Swamp:
                default:
                    return 0.0;
            }
        }

        private void parseMapData(string json)
        {
            NewParsedMapData mapData = JsonMapper.ToObject<NewParsedMapData>(json);

            // Width is the number of outer arrays and height is the length of the first one, so an
            // empty MapData throws on MapData[0]. Any shorter later row throws
            // IndexOutOfRangeException in the loop below.
            width = mapData.MapData.GetLength(0);
            height = mapData.MapData[0].GetLength(0);
            tiles = new ITileDefinition[width, height];


            for (var i = 0; i < width; i++)
            {
                for (var j = 0; j < height; j++)
                {
                    var appData = mapData.Appearance[i][j];
                    // The rotation is the second element of the "true" entry when that key exists,
                    // and otherwise of the "false" entry.
                    int rotData = !appData.ContainsKey("true") ? appData["false"][1] : appData["true"][1];
                    TileTypes type = tileTypes[mapData.MapData[i][j]];
                    this.tiles[i, j] = new TileConfiguration(
                        type,
                        mapData.HeightData[i][j],
                        this.mapDataRotationToTileRotation(rotData),
                        mapData.MapData[i][j],
                        this.getTileBonusForType(type)
                    );
                }
            }
        }

    }
}
