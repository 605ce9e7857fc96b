/*
 * Builds and tracks the views for a logic board. The constructor creates one TileView per board
 * tile, pairing it with its definition cell and a scene collision object. It then marks spawn
 * tiles for players whose placement needs setup. Later lookups go through the tile-to-view map and
 * the spawn-to-player map.
 */
using System.Collections.Generic;
using UnityEngine;
using BattleExtension.Configuration;
using BattleLogic;
using BattleLogic.Tiles;
using HeroLinq;
using BattleExtension.Enumerations;

namespace BattleView {    
    public class BoardView : ITileViewSourceDelegate {
        Board board;
    	IBoardDefinition boardDef;
        Dictionary<ITile, TileView> tiles;
        Dictionary<ITile, int> spawnPointsByPlayer;
        BattleRunnerPrototypes prototypes;

        public BoardView (BattleRunnerPrototypes _prototypes, Board _board, IBoardDefinition _boardDef, IEnumerable<IPlayerDefinition> Players) {
            prototypes = _prototypes;
            board = _board;
            boardDef = _boardDef;
            // InitTiles must run first, because InitSpawns looks up tile views to add spawn
            // overlays.
            InitTiles ();
            InitSpawns (_boardDef.SpawnData, Players);
        }
        
        public TileView GetTileView (int X, int Y) {
        	ITile tile = board.TileAt (X, Y);
            return InternalGetTileView (tile);
        }
        
        private TileView InternalGetTileView (ITile tile) {
        	// Returns null before the views are built, or for a tile that has no view.
        	if (tiles == null)
        		return null;
        	
            TileView view = null;
            tiles.TryGetValue (tile, out view);
            return view;
        }
        
        public TileView GetTileView (ITile tile) {
            return GetTileView (tile.X, tile.Y);
        }
        
        public bool isSpawnPoint (ITile tile) {
            return spawnPointsByPlayer.ContainsKey (tile);
        }
        
        public int AmountOfSpawnPoints (int playerIndex) {
            // Counts from the definition, so it includes spawns of players with no setup
            // placement, which spawnPointsByPlayer leaves out.
            return boardDef.SpawnData.Select (arg => arg.Player != playerIndex ? 0 : 1).Sum ();
        }
        
        public int GetOwnerIndexOfSpawnPoint (ITile tile) {
            // Throws KeyNotFoundException for tiles that are not registered spawns, so check
            // isSpawnPoint first.
            return spawnPointsByPlayer [tile];
        }
        
        private void InitTiles () {
            tiles = new Dictionary<ITile, TileView> ();
            TileViewFactory fac = new TileViewFactory ();
            int DefaultZOrder = 0;
            var DefaultOverlays = prototypes.DefaultOverlays ();
            foreach (ITile t in board.Tiles()) {
                ITileDefinition boardTileDef = boardDef.Tiles[t.X, t.Y];
                GameObject TileCollisionRoot;
                // Expects a scene object named by the tile's coordinates, such as Collision_3_5.
                // GameObject.Find returns null when none exists.
                TileCollisionRoot = GameObject.Find ("Collision_" + t.X + "_" + t.Y);
                TileView view = fac.BuildView (t, TileCollisionRoot, DefaultZOrder, DefaultOverlays, boardTileDef);
                tiles.Add (t, view);
            }
        }
        void InitTileItems () { }
        
        public void HideSpawns () {
            foreach (ITile v in spawnPointsByPlayer.Keys) {
                TileView view = GetTileView (v);
                // Only switches the overlay off. The spawn map is kept, so isSpawnPoint still
                // reports these tiles.
                view.ActivateOverlay (TileViewOverlay.Spawn, false);
            }
        }
        
        private void InitSpawns (IEnumerable<ISpawnData> SpawnPoints, IEnumerable<IPlayerDefinition> PlayerDefinitions) {
            spawnPointsByPlayer = new Dictionary<ITile, int> ();
            
            foreach (ISpawnData t in SpawnPoints) {
                // The spawn's player number indexes the player list directly, and an index past
                // its end throws.
                IPlayerDefinition playerDef = PlayerDefinitions.ElementAt (t.Player);             
                
                int playerIndex = t.Player;
                if (playerDef.Placement != PlacementTypes.NoSetup) {
                    ITile spawn = board.TileAt (t.X, t.Y);
                    TileView view = GetTileView (spawn);
                    // Add throws if two spawn entries name the same tile.
                    spawnPointsByPlayer.Add (spawn, playerIndex);
                    
                    view.AddOverlay (TileViewOverlay.Spawn, prototypes.SpawnOverlayForPlayer (playerIndex));
                    view.ActivateOverlay (TileViewOverlay.Spawn, true);
                }
            }
        }               
    }
}
