/*
 * Implements a reloading mortar strike for an environment unit, which shells a random spread of
 * tiles around a chosen enemy unit. A reload counter is set in the constructor and counted down by
 * a turn-changed handler; it decides whether CastsFrom offers real strikes or a single charging
 * yield action. A strike from BuildActionTo hits the centre for full damage and random close and
 * far tiles for scaled damage, all inside one AbilityAction. EmitEvent wraps the batched events in
 * a MortarEvent flagged as charging or not, and Use restarts the reload after firing.
 */
using System;
using System.Collections.Generic;
using HeroLinq;
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Abilities
{
	public class MortarAbility : IAbility, IEventAwareAbilty, IActiveAbility
	{
		private int numCloseHits;
		private int numFarHits;
		private float closeFactor;
		private float farFactor;
		private int reloadTurns = 2;
		/// <summary>
		/// Rounds left before the mortar can fire, where 0 means loaded; TurnChanged counts it down
		/// and Use resets it.
		/// </summary>
		private int turnsUntilLoaded;
		
		private static BFS findTargetsStrategy;
		private static int AOE_RANGE;

		static MortarAbility ()
		{
			Predicate<Tiles.ITile> go = something => { return true; };
			Predicate<Tiles.ITile> self = something => { return true; };
			findTargetsStrategy = new BFS(go, self);
			AOE_RANGE = 2;
		}
		
		public MortarAbility (EnvironmentUnit unit, HeroBattleState turnSystem, int numCloseHits, int numFarHits, float closeFactor, float farFactor, int reloadTurns)
		{
			BattleState = turnSystem;
			this.numCloseHits = numCloseHits;
			this.numFarHits = numFarHits;
			this.closeFactor = closeFactor;
			this.farFactor = farFactor;
			Owner = unit;
			this.reloadTurns = reloadTurns;
			// Starts one below reloadTurns: with reloadTurns 2 the counter holds 1, so the mortar
			// is loaded after the first countdown.
			turnsUntilLoaded = reloadTurns - 1;
			BattleState.OnTurnChangedEventHandler.AddAction ( _ => TurnChanged () );
		}
		
		#region IAbility implementation
		public HeroBattleState BattleState {
			get;
			private set;
		}
		
		public BaseUnit Owner {
			get;
			private set;
		}
		
		public BaseHeroPlayer Ally()
		{
			return (Owner as EnvironmentUnit).Ally;
		}
		
		public IEnumerable<ITile> ZoneOfTerror (ITile tile, Board board)
		{
			return Enumerable.Empty<ITile>();
		}
		
		public IEnumerable<ITargetable> ValidCastTiles (ITile from, Board board)
		{
			foreach (BaseHeroPlayer enemy in BattleState.Players) {
				// Only the first player that is neither the unit's ally nor its owner is used, and
				// the tiles of that player's units are the targets.
				if (enemy != Ally() && enemy != Owner.Owner) {
					return enemy.Units.Select(unit => unit.CurrentTile).OfType<ITargetable>();
				}
			}
			return Enumerable.Empty<ITargetable>();
		}
		
		public IEnumerable<ITile> TargetsFrom (ITile from, Board board)
		{
			return ValidCastTiles(from, board).OfType<ITile>();
		}
		
		public IEnumerable<TileObjectAction> CastsFrom (ITile tile, Board board)
		{
			if (turnsUntilLoaded == 0) {
				return ValidCastTiles(tile, board).OfType<ITile>().Select(to => BuildActionTo (tile, Enumerable.Repeat(to, 1), board));
			}

			// While reloading, the only cast is a yield wrapped as an ability action, and
			// EmitEvent recognises it by its first action.
			AbilityAction action = new AbilityAction (Owner, tile, this, new SequenceAction (new YieldAction[] { new YieldAction (Owner) }));
			return Enumerable.Repeat<TileObjectAction>(action, 1);
		}
		
		public Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn (ITile tile, Board board)
		{
			return null;
		}
		
		public TileObjectAction BuildActionTo (ITile from, IEnumerable<ITile> targets, Board board)
		{
			var target = targets.First ();
			var closeTiles = target.Neighbors ().AsEnumerable().Concat (new ITile[]{ target });
			// Random sort keys shuffle the neighbors, and ToList fixes the pick so the attack and
			// empty-tile lists below see the same tiles instead of reshuffling.
			var closeTargets = target.Neighbors ().AsEnumerable().OrderBy (elem => BattleState.RNG.NextDouble()).Take(numCloseHits).ToList();
			var farTargets = findTargetsStrategy.Start (target, AOE_RANGE, board)
				.Except(closeTiles).OrderBy (elem => BattleState.RNG.NextDouble()).Take(numFarHits).ToList();;
			var centralAttackAction = new SpecificAttackAction(Owner, target.GetContent(board) as BaseUnit, Owner.DamageSystem.UnitStats.DamageMax, 0, true, true);
			// Scaled damage is truncated to an int: DamageMax 10 with farFactor 0.25 gives 2.
			var farAttacks = farTargets.Select(tile => tile.GetContent(board)).OfType<BaseUnit>()
				.Select(unit => (TileObjectAction)new SpecificAttackAction(Owner, unit, (int)(Owner.DamageSystem.UnitStats.DamageMax * farFactor), 0, true, true));
			var closeAttacks = closeTargets.Select(tile => tile.GetContent(board)).OfType<BaseUnit>()
				.Select(unit => (TileObjectAction)new SpecificAttackAction(Owner, unit, (int)(Owner.DamageSystem.UnitStats.DamageMax * closeFactor), 0, true, true));
			var emptyTarges = closeTargets.Concat(farTargets).Where(tile => tile.IsEmpty(board))
				.Select(tile => (TileObjectAction)new AttackedEmptyTileAction(Owner, tile, BattleState));
			var action = new SequenceAction(closeAttacks.Concat(farAttacks).Concat (new TileObjectAction[] { centralAttackAction }).Concat (emptyTarges), Owner);
			var abilityAction = new AbilityAction (Owner, target, this, action);
			return abilityAction;
		}
		
		public IGameStateEvent EmitEvent (AbilityAction abilityAction)
		{
			if (Owner.EventDispatcher != null) {
				SequenceEvent abilityEvent = Owner.EventDispatcher.StopBatching();
				bool selfCharging = abilityAction.Action.Actions[0].GetType() == typeof(YieldAction);
				MortarEvent eventObj = new MortarEvent(Owner, abilityAction.Target, abilityEvent, selfCharging);
				Owner.EventDispatcher.EmitEvent(eventObj);
				return eventObj;
			}

			return null;
		}
		#endregion
		
		private void TurnChanged ()
		{
			// Counts down only when the turn passes to the first player, so once per round, and it
			// stops at 0.
			if (turnsUntilLoaded > 0 && BattleState.CurrentPlayer () == BattleState.Players [0]) {
				turnsUntilLoaded--;
			}
		}
		
		#region IActiveAbility implementation
		public void Use ()
		{
			// Firing restarts the full reload, while calling Use during a reload changes nothing.
			if (turnsUntilLoaded <= 0) {
				turnsUntilLoaded = reloadTurns;
			}
		}
		#endregion
	}
}
