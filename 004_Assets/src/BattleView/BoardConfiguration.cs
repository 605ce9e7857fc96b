/*
 * Lets a scene component act as a board definition: map size, spawn points, items and tiles are
 * serialized fields exposed through the definition's properties. Tiles builds a new grid from the
 * flat tile list on every read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BattleExtension.Configuration;
using BattleExtension.Enumerations;
using HeroLinq;

namespace BattleView {
    public class BoardConfiguration : MonoBehaviour, IBoardDefinition {
        public int MapWidth;
		public int MapHeight;
    	public List<MonoSpawnConfiguration> spawnData = new List<MonoSpawnConfiguration>();
    	public List<MonoItemDataConfiguration> itemData = new List<MonoItemDataConfiguration>();
    	public List<TileConfiguration> TileList = new List<TileConfiguration>(); 
        public int Width { get { return MapWidth; } }
        public int Height { get { return MapHeight; } }
        /// <summary>
        /// Each read runs BuildTiles and allocates a new grid, so indexing it cell by cell rebuilds
        /// the whole grid each time.
        /// </summary>
        public ITileDefinition[,] Tiles { get { return BuildTiles(); } }
        public IEnumerable<ISpawnData> SpawnData { get { return spawnData.OfType<ISpawnData>(); } }
        public IEnumerable<BattleExtension.Configuration.IItemData> ItemData { get { return itemData.OfType<IItemData>(); } }

        /// <summary>
        /// X is the outer loop, so TileList is read column by column: with Height 3, entry 4 lands
        /// at [1,1]. Entries past Width×Height are ignored, and a null entry becomes a new default
        /// TileConfiguration.
        /// </summary>
        private ITileDefinition[,] BuildTiles() {
            ITileDefinition[,] Tiles = new ITileDefinition[Width, Height];
            var TilesIterator = TileList.GetEnumerator();
            for (int i = 0; i < Width; i++)
				for (int j = 0; j < Height; j++) {
                    TilesIterator.MoveNext();	
					Tiles[i, j] = TilesIterator.Current ?? new TileConfiguration();	
				}

            return Tiles;
        }
    }
}
