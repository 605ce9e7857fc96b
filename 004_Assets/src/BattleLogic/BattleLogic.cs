/*
 * Runs a turn-based battle on a grid. Board holds the tiles, the object on each tile, terrain
 * effects and cached distances. HeroBattleState tracks whose turn it is and alternates hero
 * players with an environment player. HeroGameRunner asks the current player for an action,
 * applies it through StepExecutorHelper, runs the follow-up actions queued in ActionSideEffects in
 * arrival order, then checks for a winner. Fire damage gathered in DamageOnUnitScheduler is summed
 * per unit and applied when NextPlayer advances the turn. An optional GameStateEventDispatcher is
 * passed by the state's setter to the scheduler and the units, and each turn change's events are
 * batched into one TurnChangedEvent.
 */
using System;
using System.Collections.Generic;
using HeroLinq;
using BattleLogic.Tiles;
using BattleLogic.Units;
using BattleLogic.Effects;
using BattleLogic.Actions;

namespace BattleLogic
{
	/// <summary>
	/// Grid of tiles plus per-tile lookups: at most one TileObject per tile, a list of terrain
	/// effects per tile, and two distance caches that are filled on demand.
	/// </summary>
	public class Board
	{
		/// <summary>
		/// Keyed by tile, so a tile holds at most one object and tiles with no entry are empty.
		/// </summary>
		public Dictionary<ITile, TileObject> objectPositions;
        private Dictionary<ITile, IList<TerrainEffect>> terrainEffects;
		private PositionsContainer positionContainer;

		public Board (int width, int height, int offset = 0)
		{
			objectPositions = new Dictionary<ITile, TileObject> ();
		    this.terrainEffects = new Dictionary<ITile, IList<TerrainEffect>> ();
            this.positionContainer = new PositionsContainer(width, height, offset);
		}

        public Board(int width, int height, ITileFactory tileFactory, int offset = 0)
        {
            this.objectPositions = new Dictionary<ITile, TileObject>();
            this.terrainEffects = new Dictionary<ITile, IList<TerrainEffect>>();
            this.positionContainer = new PositionsContainer(width, height, tileFactory, offset);
        }

        public ITile[,] Positions { get { return this.positionContainer.Positions; } }

        /// <summary>
        /// All-pairs shortest hop counts indexed [fromX][fromY][toX][toY]. It stays null until the
        /// first FloydDistanceBetween call and is never rebuilt afterwards.
        /// </summary>
        private int[][][][] floydDistances;

        /// <summary>
        /// Only distances from this one source are cached. A query from any other tile gets -1 from
        /// GetCachedPathfindDistance.
        /// </summary>
        private ITile cachedPathfindSource;
        private Dictionary<ITile, int> cachedDistances;

        /// <summary>
        /// Returns -1 in two cases: when from is not the precached source, or when to was not
        /// reached by the BFS within the unit's movement range.
        /// </summary>
        public int GetCachedPathfindDistance(ITile from, ITile to)
        {
            var result = -1;

            if (from == this.cachedPathfindSource)
            {
                if (!this.cachedDistances.TryGetValue(to, out result))
                {
                    result = -1;
                }
            }

            return result;
        }


        /// <summary>
        /// Replaces any earlier cache. The BFS is limited to bUnit.MovementRange, so tiles beyond
        /// that range get no entry and read back as -1.
        /// </summary>
        public void PrecacheSingleSourcePathfindDistances(ITile source, BaseUnit bUnit)
        {
            this.cachedPathfindSource = source;
            var bfs = new MovementBFSIgnoringCurrentTile (bUnit);

            // just dummy dicts -- the output as well as the previous are not used, instead cachedDistances are
            var dumbPrevious = new Dictionary<ITile, ITile>();

            this.cachedDistances = new Dictionary<ITile, int>();

            // cachedDistances is AND OUTPUT of this call
            bfs.Start(source, bUnit.MovementRange, this, dumbPrevious, cachedDistances);
        }

        /// <summary>
        /// Empties the existing dictionary rather than dropping it, and resets the source so that
        /// every later lookup returns -1 until the next precache.
        /// </summary>
        public void ClearPathfindCache()
        {
            if (this.cachedDistances != null)
            {
                this.cachedDistances.Clear();
            }

            this.cachedPathfindSource = null;
        }


        /// <summary>
        /// Both coordinates must fall in [0, width) and [0, height). Anything outside that range
        /// throws HeroGameModelException instead of an index error.
        /// </summary>
        public ITile TileAt(int x, int y)
        {
            if (x < this.Positions.GetLength(0) && x >= 0 && y < this.Positions.GetLength(1) && y >= 0)
            {
                return Positions[x,y];
            }
            else
            {
                throw new HeroGameModelException ("Tile doesn't exist in the Board");
            }
        }
        /// <summary>
        /// The first call builds the whole table, which costs on the order of (width*height)^3
        /// steps. Pairs with no connecting path read Int32.MaxValue.
        /// </summary>
        public int FloydDistanceBetween(ITile from, ITile to)
        {
            if (this.floydDistances == null)
            {
                InitializeFloydDistances();
            }
            return this.floydDistances[from.X][from.Y][to.X][to.Y];
        }

        /// <summary>
        /// Floyd–Warshall over tiles flattened to (x, y) pairs. Each write updates both directions,
        /// so the table stays symmetric.
        /// </summary>
        private void InitializeFloydDistances()
        {
            // Initialize the distance matrix (actually a 4d tensor)
            var width = this.Positions.GetLength(0);
            var height = this.Positions.GetLength(1);

            this.floydDistances = new int[width][][][];
            for (var i = 0; i < width; i++)
            {
                this.floydDistances[i] = new int[height][][];
                for (var j = 0; j < height; j++)
                {
                    this.floydDistances[i][j] = new int[width][];
                    for (var k = 0; k < width; k++)
                    {
                        this.floydDistances[i][j][k] = new int[height];
                    }
                }
            }

            // Initialize distances to unconnected tiles and to self
            for (var i = 0; i < width; i++)
            {
                for (var j = 0; j < height; j++)
                {
                    for (var m = 0; m < width; m++)
                    {
                        for (var n = 0; n < height; n++)
                        {
                            if (i == m && j == n)
                            {
                                this.floydDistances[i][j][m][n] = 0;
                                this.floydDistances[m][n][i][j] = 0;
                            }
                            else
                            {
                                this.floydDistances[i][j][m][n] = Int32.MaxValue;
                                this.floydDistances[m][n][i][j] = Int32.MaxValue;
                            }
                        }
                    }
                }
            }

            // Initialize distances to direct neighbors
            foreach (var tile in Tiles())
            {
                // Only the links reported by ConnectedNeighbors get distance 1. Tiles without such
                // links remain at Int32.MaxValue from everything except themselves.
                foreach (var neighbor in tile.ConnectedNeighbors())
                {
                    this.floydDistances[tile.X][tile.Y][neighbor.X][neighbor.Y] = 1;
                    this.floydDistances[neighbor.X][neighbor.Y][tile.X][tile.Y] = 1;
                }
            }

            // Start the Floyd algorithm
            for (var k = 0; k < width; k++)
            {
                for (var l = 0; l < height; l++)
                {
                    for (var i = 0; i < width; i++)
                    {
                        for (var j = 0; j < height; j++)
                        {
                            for (var m = 0; m < width; m++)
                            {
                                for (var n = 0; n < height; n++)
                                {
                                    // When either half is Int32.MaxValue the sum overflows to a
                                    // negative number, for example MaxValue + 1 wraps to
                                    // Int32.MinValue. The possibleBest >= 0 check keeps
                                    // unreachable legs from posing as short paths.
                                    var possibleBest = this.floydDistances[i][j][k][l] + this.floydDistances[k][l][m][n];
                                    if (possibleBest >= 0 && this.floydDistances[i][j][m][n] > possibleBest)
                                    {
                                        this.floydDistances[i][j][m][n] = possibleBest;
                                        this.floydDistances[m][n][i][j] = possibleBest;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Yields in column order: x is the outer loop, so a 2x2 board gives (0,0), (0,1), (1,0),
        /// (1,1).
        /// </summary>
        public IEnumerable<ITile> Tiles()
        {
            var width = Positions.GetLength(0);
            var height = Positions.GetLength(1);
            for (var x = 0; x < width; x++)
            {
                for (var y = 0; y < height; y++)
                {
                    yield return Positions[x, y];
                }
            }
        }

        /// <summary>
        /// Returns null when no object is recorded for the tile.
        /// </summary>
        public TileObject _GetTileObjectInternal(ITile tile)
        {
            TileObject result = null;
            this.objectPositions.TryGetValue(tile, out result); // failable form, returns false in case of !success
            return result;
        }

        #region Effects handling

        /// <summary>
        /// Does nothing when the tile has no effect list. An emptied list stays in the dictionary.
        /// </summary>
        public void RemoveEffectForTile(Tile tile, TerrainEffect effect)
        {
            IList<TerrainEffect> effects = null;
            this.terrainEffects.TryGetValue(tile, out effects);
            if (effects == null) return;
            effects.Remove(effect);
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, so later adds and removes on this tile are
        /// visible through the result.
        /// </summary>
        public IEnumerable<TerrainEffect> GetEffectsForTile(ITile tile)
        {
            IList<TerrainEffect> effects = null;
            this.terrainEffects.TryGetValue(tile, out effects);
            if(effects != null) {
                return effects;
            }
            else {
                return HeroLinq.Enumerable.Empty<TerrainEffect> ();
            }
        }

        /// <summary>
        /// The list for a tile is created on its first effect, which lets the getter and the
        /// remover treat a missing entry as "no effects".
        /// </summary>
        public void AddEffectForTile(ITile tile, TerrainEffect effect)
        {
            IList<TerrainEffect> effects = null;
            this.terrainEffects.TryGetValue(tile, out effects);
            if (effects == null) {
                effects = new List<TerrainEffect>();
                this.terrainEffects[tile] = effects;
            }
            effects.Add(effect);
        }
        #endregion
        /// <summary>
        /// Overwrites whatever object was on the tile. The object's previous tile is not cleared
        /// here, so moving an object also needs ClearTile on its old tile.
        /// </summary>
        public void SetObjectTile(TileObject obj, ITile tile)
		{
			this.objectPositions.Remove(tile);
            this.objectPositions[tile] = obj;
		}

		public void ClearTile(ITile tile)
		{
            this.objectPositions.Remove(tile);
		}

		public void SetTileObject(ITile tile, TileObject obj)
		{
            this.objectPositions.Remove(tile);
            this.objectPositions[tile] = obj;
		}
	}
}

namespace BattleLogic
{
    /// <summary>
    /// Shared steps for applying an action and advancing turns, used by HeroGameRunner and by
    /// NextPlayer.
    /// </summary>
    public class StepExecutorHelper
    {
        public StepExecutorHelper() {
        }

        /// <summary>
        /// FinishTurn is called on the action before Apply runs against the state.
        /// </summary>
        public static void ExecutePlayerAction(Actions.PlayerAction action, HeroBattleState state) {
            action.FinishTurn();
            action.Apply(state);
        }

        /// <summary>
        /// Advances only when every unit of the current player has finished its turn. If NextPlayer
        /// lands on an environment player with no units, it calls back into this method, which
        /// moves straight on to the next hero player.
        /// </summary>
        public static void ChangeTurnIfNeeded(HeroBattleState turnSystem) {
            if (turnSystem.TurnOver()) {
                turnSystem.CurrentPlayer().TurnOver();
                turnSystem.NextPlayer();
                BaseHeroPlayer player = turnSystem.CurrentPlayer();
                player.NewTurn();
            }
        }
    }
}

namespace BattleLogic
{
    /// <summary>
    /// The total is stored separately from the parts, so it need not equal the sum of the part
    /// amounts.
    /// </summary>
    public class FireDamageInformation
    {
        private int totalDamage;
        private IEnumerable<DamagePart> bonuses;

        public FireDamageInformation(int damage, IEnumerable<DamagePart> bonuses)
        {
            this.totalDamage = damage;
            this.bonuses = bonuses;
        }

        public int TotalDamage{get {return this.totalDamage;}}
        public IEnumerable<DamagePart> DamageParts {get {return this.bonuses; }}
    }


    /// <summary>
    /// Collects damage per unit during a turn so that it can all be applied at once. NextPlayer
    /// calls ApplyDamages and then Clear.
    /// </summary>
    public class DamageOnUnitScheduler
    {
        private Dictionary<BaseUnit, FireDamageInformation> damages;
        public GameStateEventDispatcher EventDispatcher;

        public DamageOnUnitScheduler(GameStateEventDispatcher eventDispatcher = null)
        {
            this.damages = new Dictionary<BaseUnit, FireDamageInformation>();
            this.EventDispatcher = eventDispatcher;
        }

        /// <summary>
        /// Merges with any damage already scheduled for the unit. For example, existing total 5
        /// with parts {A:3, B:2} plus new total 4 with parts {A:4} gives total 9 with parts {A:7,
        /// B:2}.
        /// </summary>
        public void AddDamageToTile(BaseUnit unit, FireDamageInformation newDamageInfo)
        {
            FireDamageInformation existingDamageInfo = null;
            this.damages.TryGetValue(unit, out existingDamageInfo);
            FireDamageInformation damageInfo;
            if (existingDamageInfo != null)
            {
                var combinedDamageParts = existingDamageInfo.DamageParts.Concat(newDamageInfo.DamageParts).GroupBy(part => part.Type,
                    (type, aggr) => new DamagePart(type, aggr.Select(dmg => dmg.Amount).Sum())
                );

                var combinedDamage = existingDamageInfo.TotalDamage + newDamageInfo.TotalDamage;
                damageInfo = new FireDamageInformation(combinedDamage, combinedDamageParts);
            }
            else
            {
                damageInfo = newDamageInfo;
            }
            this.damages[unit] = damageInfo;
        }

        /// <summary>
        /// Without a dispatcher, damage is applied and nothing is reported.
        /// </summary>
        public void ApplyDamages()
        {
            foreach (var kvpair in this.damages)
            {
                var unit = kvpair.Key;
                // HP is read before the damage lands so the reported amount can be capped. For
                // example, HP 3 hit for 7 emits total 7 with an extra Capped part of 3.
                var hpBeforeDamageApplication = unit.HP;
                unit.TakeDamage(kvpair.Value.TotalDamage);
                if (this.EventDispatcher == null)
                   continue;

                var unitDied = unit.DamageSystem.IsDead();
                var damageApplied = Math.Min(kvpair.Value.TotalDamage, hpBeforeDamageApplication);
                var eventDamageParts = kvpair.Value.DamageParts.Concat(new[] {new DamagePart(DamagePartType.Capped, damageApplied)});
                var damageReceivedEvent = new DamageReceivedEvent(DamageReceivedEventType.RainOfFire, unit,
                    kvpair.Value.TotalDamage, unitDied, eventDamageParts);
                EventDispatcher.EmitEvent(damageReceivedEvent);
            }
        }

        public void Clear()
        {
            this.damages.Clear();
        }
    }
}

namespace BattleLogic
{
    using System;
    using HeroLinq;
    using System.Collections.Generic;
    using BattleLogic.Units;
    using BattleLogic.Players;

    using BattleLogic.Tiles;

    /// <summary>
    /// Turn order uses one counter: even values select hero players in rotation and odd values
    /// select EnvironmentPlayer.
    /// </summary>
    public class HeroBattleState
    {
        static TypeCloner<HeroBattleState> clonner = new TypeCloner<HeroBattleState>();

	    public EventHandler<HeroBattleState>  OnTurnWillChangeEventHandler { get; set; }
	    public EventHandler<HeroBattleState>  OnTurnChangedEventHandler { get; set; }
        private GameStateEventDispatcher eventDispatcher;
        private int playerIndex;
        /// <summary>
        /// FireDamageScheduler and EnvironmentPlayer are assigned before EventDispatcher because
        /// its setter pushes the dispatcher into both. A null dispatcher matches the null field, so
        /// the setter returns at once. A missing rng falls back to a DetRNG seeded with 0.
        /// </summary>
        public HeroBattleState(Board board, IList<BaseHeroPlayer> players, DetRNG rng = null, GameStateEventDispatcher eventDispatcher = null)
        {
            this.Board = board;
            this.Players = players;
            this.OnTurnWillChangeEventHandler = new EventHandler<HeroBattleState> ();
            this.OnTurnChangedEventHandler = new EventHandler <HeroBattleState>();
            this.FireDamageScheduler = new DamageOnUnitScheduler(eventDispatcher);
            this.ActionSideEffects = new ActionSideEffects();
            this.EnvironmentPlayer = new EnvironmentAI();
            this.EventDispatcher = eventDispatcher;
            if (rng == null)
            {
                rng = new DetRNG (0);
            }
            this.RNG = rng;

        }

        public HeroBattleState(IList<BaseHeroPlayer> players, DetRNG rng, GameStateEventDispatcher eventDispatcher = null)
        {
            this.Players = players;
            this.OnTurnWillChangeEventHandler = new EventHandler<HeroBattleState> ();
            this.OnTurnChangedEventHandler = new EventHandler <HeroBattleState>();
            this.FireDamageScheduler = new DamageOnUnitScheduler(eventDispatcher);
            this.ActionSideEffects = new ActionSideEffects();
            this.EnvironmentPlayer = new EnvironmentAI();
            this.EventDispatcher = eventDispatcher;
            this.RNG = rng;
        }

        public Board Board { get; set; }
        public IList<BaseHeroPlayer> Players { get; set; }

        public BaseHeroPlayer EnvironmentPlayer { get; set; }

        public DamageOnUnitScheduler FireDamageScheduler { get; set; }
        public ActionSideEffects ActionSideEffects { get; set; }
        public DetRNG RNG { get; private set; }

	    /// <summary>
	    /// Pushes the dispatcher into the scheduler and into the units that the players and
	    /// EnvironmentPlayer hold at the time it is set. Units added later keep whatever dispatcher
	    /// they already had.
	    /// </summary>
	    public GameStateEventDispatcher EventDispatcher
	    {
	        get { return this.eventDispatcher; }
	        set
	        {
	            if (this.eventDispatcher == value)
	                return;
	            this.eventDispatcher = value;
	            this.FireDamageScheduler.EventDispatcher = value;
	            foreach(var player in this.Players)
	            {
		            foreach(var unit in player.Units)
		            {
		                unit.EventDispatcher = value;
		            }
	            }
		        foreach(var unit in this.EnvironmentPlayer.Units)
		        {
		            unit.EventDispatcher = value;
		        }
	        }
	    }

	    /// <summary>
	    /// Players must be non-empty. With two players, playerIndex 0, 1, 2, 3, 4 maps to player0,
	    /// environment, player1, environment, player0.
	    /// </summary>
	    public BaseHeroPlayer CurrentPlayer()
        {
	        if (playerIndex % 2 == 1)
	        {
		        return this.EnvironmentPlayer;
	        }
	        else {
		        return this.Players [(playerIndex / 2) % this.Players.Count];
	        }
        }

        public bool TurnOver()
        {
            // An environment player with no units counts as finished, because All over an empty
            // sequence is true.
            return CurrentPlayer().Units.All (unit => unit.IsTurnOver ());
        }

        /// <summary>
        /// The dispatcher is detached from the state, the scheduler and the units while cloning, so
        /// the copy is made without it. The original is then reattached.
        /// </summary>
        public object Clone()
        {
            var oldDispatcher = EventDispatcher;
            EventDispatcher = null;
            var newState = clonner.CloneType(this);
            EventDispatcher = oldDispatcher;
            return newState;
        }

        /// <summary>
        /// Builds a new list instead of changing the old one. Removing a player changes what the
        /// modulo in CurrentPlayer maps to.
        /// </summary>
        public void Surrender(BaseHeroPlayer surrenderedPlayer)
        {
            this.Players = Players.Where(player => player != surrenderedPlayer).ToList();
        }

        /// <summary>
        /// Actions pushed while another action is being applied are also run by this loop, in the
        /// order they were queued.
        /// </summary>
        public void ExecuteSideEffects()
        {
            while (ActionSideEffects.HasActions())
            {
                var action = this.ActionSideEffects.PopAction();
                action.Apply(this);
            }
        }

        /// <summary>
        /// An empty environment turn is skipped by a nested call. Otherwise, scheduled fire damage
        /// and side effects are resolved inside one event batch, and that batch is sent as part of
        /// the TurnChangedEvent.
        /// </summary>
        public void NextPlayer()
        {
            playerIndex += 1;
            if (CurrentPlayer() == EnvironmentPlayer && CurrentPlayer().Units.Count == 0) {
                StepExecutorHelper.ChangeTurnIfNeeded(this);
                return;
            }
            if (EventDispatcher != null)
                EventDispatcher.StartBatching();
            this.OnTurnWillChangeEventHandler.Trigger(this);
            this.FireDamageScheduler.ApplyDamages();
            this.FireDamageScheduler.Clear();
            this.ExecuteSideEffects();
            if (EventDispatcher != null)
            {
                var sequenceTransaction = EventDispatcher.StopBatching();
                var turnChangeEvent = new TurnChangedEvent(this.CurrentPlayer(), sequenceTransaction);
                EventDispatcher.EmitEvent(turnChangeEvent);
            }
            
            // OnTurnChangedEventHandler fires only when a hero player's turn starts.
            // HeroGameRunner hooks its winner check on this handler.
            if (CurrentPlayer() != EnvironmentPlayer) {
                this.OnTurnChangedEventHandler.Trigger(this);
            }
        }
		/// <summary>
		/// One turn covers a hero player's move plus the environment move that follows it, so
		/// indexes 4 and 5 both give turn 2.
		/// </summary>
		public int CurrentTurn()
		{
			return this.playerIndex / 2;
		}
    }
}

namespace BattleLogic
{
    public class HeroGameRunner : GameRunner
    {
        public GameStateEventDispatcher EventDispatcher;
        /// <summary>
        /// Without an explicit game, the runner plays the game returned by
        /// GameFactory.KillThemAllGame(null).
        /// </summary>
        public HeroGameRunner(GameStateEventDispatcher eventDispatcher=null) : this((BaseHeroGame)GameFactory.KillThemAllGame(null), eventDispatcher) {
        }

        public HeroGameRunner(BaseHeroGame game, GameStateEventDispatcher eventDispatcher=null)
        {
            this.Game = game;
            this.EventDispatcher = eventDispatcher;
            HookTurnChangedWinnerEvent();
        }

        public BaseHeroGame Game { get; protected set; }

        /// <summary>
        /// The hook is attached to the state that CurrentState returns at construction time.
        /// </summary>
        protected void HookTurnChangedWinnerEvent()
        {
            this.Game.CurrentState().OnTurnChangedEventHandler.AddAction((_ => this.checkWinner()));
        }

        /// <summary>
        /// Returns true only when a winner exists and a dispatcher is present. With no dispatcher
        /// it returns false even if the game is won.
        /// </summary>
        protected virtual bool checkWinner()
        {
            if (this.Game.Winner() != null && EventDispatcher != null)
            {
                EventDispatcher.EmitEvent(new GameEndedEvent(Game.Winner(), GameEndReason.Won));
                return true;
            }
            return false;
        }
        public void ThrowAnException() {
            throw new System.Exception("BattleLogic Exception");
        }

        public void ChangeTurnIfNeeded() {
            StepExecutorHelper.ChangeTurnIfNeeded(Game.TurnSystem());
        }

        public virtual IEnumerable<PlayerAction> GetPlayerActionStep(BaseHeroPlayer player)
        {
            return player.PlayStep(Game.CurrentState());
        }

        public virtual PlayerAction GetPlayerAction(BaseHeroPlayer player)
        {
                var action = player.Play(Game.CurrentState());

                return action;

        }
        /// <summary>
        /// Null entries in the player's step sequence stay null in the result and are not executed.
        /// </summary>
        public IEnumerable<PlayerAction> ExecutePlayerActionStep()
        {
            var currentPlayer = Game.TurnSystem().CurrentPlayer();
            var playerActionStep = GetPlayerActionStep(currentPlayer);
            return playerActionStep.Select(action => action==null?null:ExecutePlayerAction(action));
        }

        public PlayerAction ExecutePlayerAction()
        {
            var currentPlayer = Game.TurnSystem().CurrentPlayer();
            var action = GetPlayerAction(currentPlayer);

            this.ExecutePlayerAction(action);

            return action;
        }
        /// <summary>
        /// Side effects are run before the winner check, so anything they cause is included in that
        /// check.
        /// </summary>
        public PlayerAction ExecutePlayerAction(PlayerAction action)
        {
            StepExecutorHelper.ExecutePlayerAction(action, this.Game.CurrentState());

            this.Game.CurrentState().ExecuteSideEffects();
            this.checkWinner();
            return action;
        }

        /// <summary>
        /// The counter is decremented before each test, so max = 3 allows at most 2 steps. The
        /// result is 0 when the count ran out; otherwise it is the count left when a winner
        /// appeared.
        /// </summary>
        public int Run(int max)
        {
            var i = max;
            while (--i != 0 && Game.Winner() == null)
            {
                Step();
            }
            return i;
        }

        /// <summary>
        /// The turn is advanced first. No action is requested when a winner exists or the
        /// now-current player has no units.
        /// </summary>
        public void Step()
        {
            this.ChangeTurnIfNeeded();
            if (Game.Winner() != null || Game.CurrentState().CurrentPlayer().Units.Count == 0)
                return;
            this.ExecutePlayerAction();
        }

    }
}

namespace BattleLogic
{
    using BattleLogic.Actions;
    using HeroLinq;

    /// <summary>
    /// Plays by picking a random unused unit and, among that unit's actions, preferring a random
    /// offensive one.
    /// </summary>
    public class RandomRunner : HeroGameRunner
    {
        public RandomRunner(BaseHeroGame game, System.Random generator) : base(game)
        {
            this.Generator = generator;
        }

        public System.Random Generator { get; private set; }

        /// <summary>
        /// Needs at least one unused unit. When the chosen unit has no actions, the first unused
        /// unit yields instead.
        /// </summary>
        public override PlayerAction GetPlayerAction(BaseHeroPlayer player)
        {
            var aUnit = this.RandomElement(player.UnusedUnits().ToArray());

            var possibleActions = aUnit.Actions(this.Game.CurrentState().Board).ToArray();
            var offensiveActions = possibleActions.Where(action => action.IsOffensive()).ToArray();

            if (offensiveActions.Length > 0) {
                return this.RandomElement(offensiveActions);
            }

            if (possibleActions.Length > 0) {
                var act = this.RandomElement(possibleActions);

                return act;
            }

            return new YieldAction(player.UnusedUnits().First());
        }

        /// <summary>
        /// System.Random.Next excludes its upper bound, so the index falls in [0, Length - 1].
        /// </summary>
        public A RandomElement<A>(A[] possibleActions)
        {
            var posIndex = this.Generator.Next(0, possibleActions.Length);
            return possibleActions[posIndex];
        }
    }
}

namespace BattleLogic
{
    using System.Collections.Generic;
    using BattleLogic.Actions;
    using HeroLinq;

    /// <summary>
    /// First-in, first-out queue of follow-up actions, drained by
    /// HeroBattleState.ExecuteSideEffects.
    /// </summary>
    public class ActionSideEffects
    {
        private List<PlayerAction> actions;

        public ActionSideEffects() {
            this.actions = new List<PlayerAction> ();
        }

        public void PushAction (PlayerAction action) {
            this.actions.Add (action);
        }

        /// <summary>
        /// Removes and returns the oldest action, or returns null when the queue is empty.
        /// </summary>
        public PlayerAction PopAction () {
            var toRemove = this.actions.FirstOrDefault ();
            if (toRemove != null) {
                this.actions.Remove (toRemove);
            }
            return toRemove;
        }

        public bool HasActions () {
            return this.actions.Count () > 0;
        }
    }
}
