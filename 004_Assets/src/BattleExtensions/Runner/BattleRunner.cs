/*
 * Builds and runs one hero battle from configuration definitions. Init creates the event
 * dispatcher, players, random source, state, board, game and units, in an order where each step
 * uses what the previous ones set. It also keeps lookup tables from definitions to logic objects
 * in both directions. It caches per-unit visual info, and because the runner subscribes to its own
 * dispatcher, every game-state event clears that cache so views rebuild it from the stored
 * queries. The remaining methods are thin board, player and unit queries plus surrender and camera
 * look-at helpers.
 */
using BattleExtension;
using BattleExtension.Configuration;
using BattleExtension.Factories;
using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Actions;
using BattleLogic.Coordinates;
using BattleLogic.Tiles;
using BattleLogic.Units;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BattleExtensions.Runner
{
	public class BattleRunner : HeroGameRunner, IGameStateEventListener
	{
		public HeroBattleState _state;
		private Board _board;

		private IBattleFactory _factory;
		private BaseHeroPlayer _surrenderer;
		private List<BaseHeroPlayer> _players;

		// Visualization cache
		private CachedBattleLogicVisualInfoDelegate _cachedVisualInfos;
		/// <summary>
		/// One query per unit, created when the unit is created and never cleared; visual infos are
		/// rebuilt from these.
		/// </summary>
		private Dictionary<BaseUnit, UnitVisualInfoQuery> _visualInfoQuerys;
		/// <summary>
		/// Lazily filled by GetVisualInfoForUnit and emptied on every game-state event.
		/// </summary>
		private Dictionary<BaseUnit, IUnitVisualInfo> _visualInfos;
		private VisualInfoQueryDelegate _uncachedVisualInfos;

		// Configuration to logic lookup tables
		private Dictionary<IPlayerDefinition, BaseHeroPlayer> _playerDefToHero;
		private Dictionary<IUnitDefinition, BaseUnit> _unitDefToBaseUnit;
		private Dictionary<IEnvironmentUnitDefinition, BaseUnit> _envDefToBaseUnit;

		public UnitVisualInfoDelegate CachedVisualInfos
		{
			get { return _cachedVisualInfos; }
		}

		public UnitVisualInfoDelegate UncachedVisualInfos
		{
			get { return this._uncachedVisualInfos; }
		}

		public BattleRunner() : base(null)
		{
		}

		/// <summary>
		/// The order matters. The dispatcher must exist before Subscribe, the players before the
		/// state, the board is stored into the state before the game is built, and the game must
		/// exist before InitUnits because each unit's visual query takes this.Game.
		/// </summary>
		public void Init(IBattleDefinition battle, IBattleFactory factory)
		{
			EventDispatcher = new GameStateEventDispatcher();
			this.Subscribe(this);
			DetRNG rng = new DetRNG(battle.Seed);
			_factory = factory;
			InitPlayers(battle.Players, battle);
			_state = new HeroBattleState(_players, rng, this.EventDispatcher);
			InitBoard(battle.Board, battle.BattleConfig, _state);
			this.Game = new KillThemAllHeroGame(_state);
			InitUnits(battle.Players, battle.BattleConfig, _state);

			if (battle.Board.ItemData != null)
			{
				// Only items whose id contains the loot-wagon constant are placed on tiles; other
				// item data is ignored.
				InitTileItems(battle.Board.ItemData.Where(i => i.ItemId.Contains(LoadingConstants.TYPE_LOOT_WAGON)), _state);
			}
			else
			{
				DebugLog.Info("No ItemData for this level");	
			}
			this.HookTurnChangedWinnerEvent();
			_cachedVisualInfos = new CachedBattleLogicVisualInfoDelegate(this);
			_uncachedVisualInfos = new VisualInfoQueryDelegate(this);
		}

		/// <summary>
		/// Call only after Init, since environment units use _state, _board and Game. The
		/// environment lookup table is created here even when the battle has no environment.
		/// </summary>
		public void InitEnvironment(IBattleDefinition battle)
		{
			_envDefToBaseUnit = new Dictionary<IEnvironmentUnitDefinition, BaseUnit>();
			if (battle.Environment != null)
			{
				InitEnvironment(battle.Environment, battle.BattleConfig, _state);
			}
		}

		private Board InitBoard(IBoardDefinition board, IBattleConfig battleConfig,
			HeroBattleState state)
		{
			_board = _factory.GetBoard(board, battleConfig, state);
			state.Board = _board;
			return _board;
		}

		public BaseHeroPlayer GetPlayer(int playerIndex)
		{
			return _players.ElementAt(playerIndex);
		}

		public BaseHeroPlayer GetPlayer(IPlayerDefinition playerDefinition)
		{
			return _playerDefToHero[playerDefinition];
		}

		/// <summary>
		/// Reverse lookup by linear scan over the player table; returns null for a player not
		/// created by InitPlayers.
		/// </summary>
		public IPlayerDefinition GetPlayerDefinition(BaseHeroPlayer player)
		{
			foreach (var playerDef in _playerDefToHero.Keys)
			{
				var hero = _playerDefToHero[playerDef];
				if (hero == player)
				{
					return playerDef;
				}
			}
			return null;
		}

		/// <summary>
		/// The factory gets a null owner here. The caller assigns Owner afterwards, and the unit is
		/// registered in both the definition table and the query table.
		/// </summary>
		private BaseUnit CreateUnit(IUnitDefinition unitDefinition, IBattleConfig battleConf)
		{
			var unit = this._factory.GetUnit(null, this._state, this._board, unitDefinition.BattleDefinition,
				unitDefinition.ViewDefinition, battleConf, EventDispatcher);
			this._unitDefToBaseUnit[unitDefinition] = unit;

			var visualInfoQuery = new UnitVisualInfoQuery(this.Game, unit, unitDefinition.BattleDefinition);
			this._visualInfoQuerys[unit] = visualInfoQuery;
			return unit;
		}

		/// <summary>
		/// Unlike player units, environment units are placed on the board as soon as they are
		/// created, at the definition's X and Y.
		/// </summary>
		private EnvironmentUnit CreateEnvironmentUnit(IEnvironmentUnitDefinition def, IBattleConfig battleConfig)
		{
			DebugLog.Info ("Creating env Item: {0}", def.ViewDefinition.ArtId);
			var unit = this._factory.GetEnvironmentUnit(this._state.EnvironmentPlayer, this._state, this._board, def,
				battleConfig, EventDispatcher);
			this._envDefToBaseUnit[def] = unit;

			AddUnitToBoard(unit, this._board.TileAt(def.X, def.Y));

			var visualInfoQuery = new UnitVisualInfoQuery(this.Game, unit, def.BattleDefinition);
			this._visualInfoQuerys[unit] = visualInfoQuery;
			return unit;
		}
		
		public void AddUnitToPlayer(int playerIndex, BaseUnit unit, ITile tile)
		{
			AddUnitToPlayer(GetPlayer(playerIndex), unit);
			AddUnitToBoard(unit, tile);
		}

		private void AddUnitToPlayer(BaseHeroPlayer player, BaseUnit unit)
		{
			unit.Owner = player;
			player.Units.Add(unit);
		}

		public void RemoveUnitFromPlayer(BaseHeroPlayer player, BaseUnit unit)
		{
			player.Units.Remove(unit);
		}

		/// <summary>
		/// Every unit the current player has not used finishes its turn first, so the turn change
		/// sees all units done.
		/// </summary>
		public void EndTurn()
		{
			foreach (var unit in CurrentPlayer().UnusedUnits())
			{
				unit.FinishTurn();
			}
			this.ChangeTurnIfNeeded();
		}

		private void InitTileItems(IEnumerable<IItemData> itemData, HeroBattleState state)
		{
			if (itemData != null)
			{
				foreach (var item in itemData)
				{
					var tile = state.Board.TileAt(item.X, item.Y);
					tile.Item = new TileItem(item.ItemId, state.EventDispatcher);
				}
			}
		}
		
		/// <summary>
		/// Units only get their Owner set here. They are not added to player.Units or placed on a
		/// tile, which AddUnitToPlayer and AddUnitToBoard do.
		/// </summary>
		private void InitUnits(IEnumerable<IPlayerDefinition> players, IBattleConfig battleConf, HeroBattleState state)
		{
			_visualInfos = new Dictionary<BaseUnit, IUnitVisualInfo>();
			_visualInfoQuerys = new Dictionary<BaseUnit, UnitVisualInfoQuery>();
			_unitDefToBaseUnit = new Dictionary<IUnitDefinition, BaseUnit>();
			foreach (var playerDef in players)
			{
				var player = _playerDefToHero[playerDef];
				DebugLog.Info("playerDef={0}", playerDef);
				foreach (var unitDef in playerDef.Units)
				{
					DebugLog.Info("unitDef={0}", unitDef);
					var unit = CreateUnit(unitDef, battleConf);
					unit.Owner = player;
				}
			}
		}

		private void InitEnvironment(IEnvironmentDefinition environment, IBattleConfig battleConfig,
			HeroBattleState _state)
		{
			if (environment != null && environment.Units != null)
			{
				foreach (var unitDef in environment.Units)
				{
					CreateEnvironmentUnit(unitDef, battleConfig);
				}
			}
		}

		private void InitPlayers(IEnumerable<IPlayerDefinition> players,
			IBattleDefinition battle)
		{
			_players = new List<BaseHeroPlayer>();
			_playerDefToHero = new Dictionary<IPlayerDefinition, BaseHeroPlayer>();
			foreach (var playerDef in players)
			{
				var player = _factory.GetPlayer(playerDef.Type, battle);
				_playerDefToHero[playerDef] = player;
				_players.Add(player);
			}
		}

		private void InvalidateAllVisualInfos()
		{
			this._visualInfos.Clear();
		}

		/// <summary>
		/// On a cache miss the info is built from the unit's stored query. A unit without a query
		/// makes the dictionary indexer throw KeyNotFoundException.
		/// </summary>
		public IUnitVisualInfo GetVisualInfoForUnit(BaseUnit unit)
		{
			IUnitVisualInfo info;
			if (!this._visualInfos.TryGetValue(unit, out info))
			{
				var query = this._visualInfoQuerys[unit];
				info = new UnitVisualInfo(query, this.Game, unit, query.statsDef);
				this._visualInfos.Add(unit, info);
			}
			return info;
		}

		public UnitVisualInfoQuery GetVisualInfoQuery(BaseUnit unit)
		{
			return this._visualInfoQuerys[unit];
		}

		public void OnGameStateEvent(IGameStateEvent gameEvent)
		{
			this.InvalidateAllVisualInfos();
		}

		public IEnumerable<BaseHeroPlayer> GetPlayers()
		{
			return _players;
		}

		public Board GetBoard()
		{
			return _board;
		}

		public TileObject GetContent(ITile tile)
		{
			return tile.GetContent(_board);
		}

		/// <summary>
		/// The tile is looked up again on _board by its coordinates, so the unit lands on this
		/// board's own tile object. A null tile does nothing.
		/// </summary>
		public void AddUnitToBoard(TileObject unit, ITile tile)
		{
			if (tile != null)
			{
				unit.AddToBoard(_board.TileAt(tile.X, tile.Y), _board);
			}
		}

		/// <summary>
		/// The old tile must be cleaned before CurrentTile is replaced, otherwise the old tile
		/// would still hold the unit.
		/// </summary>
		public void MoveUnit(TileObject unit, ITile tile)
		{
			unit.CurrentTile.Clean(_board);
			unit.CurrentTile = tile;
			tile.SetContent(_board, unit);
		}

		public void RemoveUnit(BaseUnit unit)
		{
			unit.RemoveFromBoard(_board);
			RemoveUnitFromPlayer(unit.Owner, unit);
		}
		
		public void Subscribe(IGameStateEventListener _consoleLogger)
		{
			EventDispatcher.Subscribe(_consoleLogger);
		}

		public bool SurrenderCurrentPlayer()
		{
			return this.SurrenderPlayer(this.Game.CurrentState().CurrentPlayer());
		}

		public bool SurrenderPlayer(BaseHeroPlayer surenderer)
		{
			// Only Human or Replay players can surrender, and only once per battle: a second
			// surrender returns false. The first other player in _players is declared the winner.
			if ((!(surenderer is Human)) && (!(surenderer is Replay)) || _surrenderer != null)
			{
				return false;
			}
			if (EventDispatcher != null)
			{
				var players = _players.Where(player => player != surenderer);
				var otherPlayer = players.FirstOrDefault();
				if (otherPlayer != null)
				{
					_surrenderer = surenderer;
					EventDispatcher.EmitEvent(new GameEndedEvent(otherPlayer, GameEndReason.Surrender));
					return true;
				}
			}
			return false;
		}

		public bool IsTileHinderingUnit(ITile tile, BaseUnit unit)
		{
			return tile != null && unit != null && tile.AffectedTile(_board).Hinders(unit);
		}

		public TileObjectAction GetAbilityActions(BaseUnit unit, ITile tile, IActiveAbility ability)
		{
			return ability.BuildActionTo(unit.CurrentTile, new[] { tile }, _board);
		}

		public bool IsOver()
		{
			return Game.Winner() != null || _surrenderer != null;
		}

		public BaseHeroPlayer CurrentPlayer()
		{
			return _state.CurrentPlayer();
		}

		public HeroBattleState CurrentState()
		{
			return _state;
		}

		public IEnumerable<ITile> GetTiles()
		{
			return _board.Tiles();
		}

		/// <summary>
		/// Any exception from TileAt, such as coordinates off the board, turns into null.
		/// </summary>
		public ITile GetTile(int x, int y)
		{
			try
			{
				return _board.TileAt(x, y);
			}
			catch
			{
				return null;
			}
		}

		public BaseUnit GetUnit(IUnitDefinition unitDef)
		{
			BaseUnit result = null;
			this._unitDefToBaseUnit.TryGetValue(unitDef, out result);
			return result;
		}

		public BaseUnit GetUnit(IEnvironmentUnitDefinition unitDef)
		{
			BaseUnit result = null;
			this._envDefToBaseUnit.TryGetValue(unitDef, out result);
			return result;
		}

		/// <summary>
		/// The context is not used here; lookup is a linear scan, and null is returned when the
		/// unit has no definition.
		/// </summary>
		public IUnitDefinition GetUnitDefinition(BaseUnit unit, SpawnContext context = null)
		{
			foreach (var kvp in this._unitDefToBaseUnit)
			{
				if (kvp.Value == unit)
					return kvp.Key;
			}

			return null;
		}

		public IEnvironmentUnitDefinition GetEnvUnitDefinition(BaseUnit unit, SpawnContext context = null)
		{
			foreach (var kvp in this._envDefToBaseUnit)
			{
				if (kvp.Value == unit)
					return kvp.Key;
			}

			// Units spawned by the tree abilities have no definition, so one is made for them. Its
			// art id depends on the ability, it takes the player index of the tree's Ally, and it
			// is registered so the next call finds it in the loop above.
			if (context != null)
			{
				string artId = context.Ability is TreeOfHealingAbility
					? LoadingConstants.HEALING_TREE
					: LoadingConstants.CORRUPTING_TREE;

				if (context.Ability is TreeOfHealingAbility || context.Ability is TreeOfCorruptionAbility)
				{
					if (unit is EnvironmentUnit)
					{
						BattleExtension.Configuration.UnitStats unitStats = new BattleExtension.Configuration.UnitStats();
						unitStats.Abilities = new AbilitiesDefinition();
						IEnvironmentViewDefinition viewdef = new EnvironmentViewDefinition(
							BattleExtension.Enumerations.EnvironmentUnitTypes.Tree,
							artId, null);
						IEnvironmentUnitDefinition newUnitDef = new EnvironmentUnitDefinition(
							_players.IndexOf((unit as EnvironmentUnit).Ally), unitStats, viewdef);

						var visualInfoQuery = new UnitVisualInfoQuery(this.Game, unit, unitStats);
						this._visualInfoQuerys[unit] = visualInfoQuery;

						this._envDefToBaseUnit[newUnitDef] = unit;
						return newUnitDef;
					}
				}
			}

			return null;
		}

		public BaseUnit GetUnit(int x, int y)
		{
			return _board.TileAt(x, y).GetContent(_board) as BaseUnit;
		}

		public IEnumerable<BaseHeroPlayer> Players()
		{
			return this._players;
		}

		/// <summary>
		/// Computes the highest damage before battle.
		/// </summary>
		/// <returns>The highest damage.</returns>
		public float ComputePreBattleHighestDamage()
		{
			// Covers every unit created from definitions, including ones that have since been
			// removed. Max throws InvalidOperationException if there are none.
			return this._unitDefToBaseUnit.Select (unit => GetVisualInfoQuery (unit.Value).AverageDamage).Max ();
		}

		public IEnumerable<BaseUnit> AllActiveUnits()
		{
			return this._players.SelectMany(player => player.Units).OfType<BaseUnit>();
		}

		public float ComputeHighestDamage()
		{
			// Unlike the pre-battle version, this uses only units currently in the players' unit
			// lists.
			return this._players.SelectMany (player => player.Units).Select (unit => GetVisualInfoQuery (unit as BaseUnit).AverageDamage).Max ();
		}

		public IEnumerable<BaseUnit> GetAllUnitsOfPlayerDef(IPlayerDefinition playerDefinition)
		{
			// Yields null for any definition that has no created unit.
			return playerDefinition.Units.Select (unitDef => GetUnit (unitDef));
		}

		/// <summary>
		/// The point is lerped 1.1/distance of the way from 'from' toward 'to', so it lies about
		/// 1.1 hexes along the line from 'from'. For adjacent tiles (distance 1, t = 1.1) that is
		/// just past the target; at distance 5, t = 0.22. The result is clamped into the board, so
		/// x = -1 becomes 0 and x = xMax becomes xMax - 1.
		/// </summary>
		public ITile lookAtTile (ITile from, ITile to)
		{
			int distance = BattleLogic.Coordinates.HexMath.Distance (from, to);

			//Calculate the lookat tile to be outside the target tile
			AxialCoord lookAtCoords = BattleLogic.Coordinates.HexMath.ToAxialCoord (
				BattleLogic.Coordinates.HexMath.CubeLerp (
					BattleLogic.Coordinates.HexMath.GetCoordinate (from),
					BattleLogic.Coordinates.HexMath.GetCoordinate (to),
					(1.1f / (float)distance)));

			//We don't want to lookat outside the board go back to a valid position
			int xMax = this._board.Positions.GetLength (0);
			int yMax = this._board.Positions.GetLength (1);

			lookAtCoords.X = Math.Min(Math.Max(lookAtCoords.X, 0), xMax - 1);
			lookAtCoords.Y = Math.Min(Math.Max(lookAtCoords.Y, 0), yMax - 1);

			return GetTile (lookAtCoords.X, lookAtCoords.Y);
		}

		/// <summary>
		/// Uses only the first player that is not the unit's owner. The strict comparison keeps the
		/// earliest unit on ties, and an enemy with no units gives null.
		/// </summary>
		public ITile findBestLookAtTileForUnit (BaseUnit unit)
		{
			//The hack: find the enemy with the lowest distance to the unit.
			var enemy = _players.Where (player => player != unit.Owner).FirstOrDefault();
			var closestEnemyUnit = enemy.Units.FirstOrDefault ();
			foreach (var enemyUnit in enemy.Units) 
			{
				if (HexMath.Distance (enemyUnit.CurrentTile, unit.CurrentTile) < (HexMath.Distance (closestEnemyUnit.CurrentTile, unit.CurrentTile))) 
				{ 
					closestEnemyUnit = enemyUnit;
				}
			}

			if (closestEnemyUnit != null)
			{
				return lookAtTile (unit.CurrentTile, closestEnemyUnit.CurrentTile);
			} 
			else 
			{
				return null;
			}
		}
	}
}
