/*
 * Implements a one-shot magical blast centred on the caster's own tile, hitting every enemy unit
 * the BFS reaches within NOVA_RANGE. Its strength grows with the battle turn through
 * DamageMultiplier, which both the damage predictions and the built attacks use. ValidCastsOn
 * builds the blast and offers it only when it would hit someone, and EmitEvent wraps the batched
 * events of the cast in a NovaEvent.
 */
using System;
using System.Collections.Generic;
using HeroLinq;
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Abilities
{
	public class Nova : SingleUseAbility, IAbility, IEventAwareAbilty, IActiveAbility, ITileTargeatable
	{
		private static BFS findTargetsStrategy;
		private static int NOVA_RANGE;
		public static double TURN_DAMAGE_DELTA;
		private static int MAX_TURNS_FOR_ACCUM;

		static Nova ()
		{
			Predicate<Tiles.ITile> go = something => { return true; };
			Predicate<Tiles.ITile> self = something => { return true; };
			findTargetsStrategy = new BFS(go, self);
			NOVA_RANGE = 2;
			TURN_DAMAGE_DELTA = 0.2;
			MAX_TURNS_FOR_ACCUM = 5;
		}
		public Nova (BaseUnit unit, HeroBattleState turnSystem) : base(unit)
		{
			TurnSystem = turnSystem;
		}
		
		public HeroBattleState TurnSystem {
			get;
			private set;
		}
		
		#region IAbility implementation
		public override IEnumerable<ITile> ZoneOfTerror (ITile tile, Board board)
		{
			return findTargetsStrategy.Start (tile, NOVA_RANGE, board);
		}
		
		public override IEnumerable<ITargetable> ValidCastTiles (ITile tile, Board board)
		{
			// The only cast tile is the caster's own tile.
			return Enumerable.Repeat<ITargetable> (tile, 1);
		}
		
		public IEnumerable<ITile> TargetsFrom (ITile from, Board board)
		{
			return ZoneOfTerror (from, board).Where (t => {
				BaseUnit unit = t.GetContent (board) as BaseUnit;
				// Tiles with no unit, and units sharing the caster's owner, are dropped.
				return unit != null && unit.Owner != Owner.Owner;
			});
		}
		
		public IEnumerable<ITile> AffectedTiles (ITile from, Board board)
		{
			return ZoneOfTerror (from, board);
		}

		public override Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn (ITile tile, Board board)
		{
			return TargetsFrom(tile, board).Select(t => t.GetContent(board)).OfType<BaseUnit>().ToDictionary(target => target, target => Owner.MagicalDamagePrediction(target, tile, target.CurrentTile, 0, DamageMultiplier ()));
		}
		
		public override TileObjectAction BuildActionTo (ITile from, IEnumerable<ITile> on, Board board)
		{
			var action = new SequenceAction (TargetsFrom(from, board).Select(t => t.GetContent(board)).OfType<BaseUnit>().Select(target => (TileObjectAction)new NoCritsMagicalAttackAction(Owner, target, 0, DamageMultiplier ())).ToArray(), Owner);
			// The first tile of on only becomes the action's target; the hits come from
			// TargetsFrom(from).
			var abilityAction = new AbilityAction (Owner, on.First (), this, action);
			return abilityAction;
		}

		public override IEnumerable<TileObjectAction> ValidCastsOn (ITile tile, Board board)
		{
			AbilityAction act = BuildActionTo (tile, Enumerable.Repeat (tile, 1), board) as AbilityAction;
			// A blast with no enemies in range is not offered.
			if (act.Action.Actions.Length > 0) {
				return Enumerable.Repeat<TileObjectAction> (act, 1);
			}
			return Enumerable.Empty<TileObjectAction>();
		}

		private double DamageMultiplier ()
		{
			// CurrentTurn 0 gives 0.2 and 2 gives 0.6, while turn 4 or later is capped at 5 × 0.2
			// = 1.0.
			int currentTurn = Math.Min (TurnSystem.CurrentTurn () + 1, MAX_TURNS_FOR_ACCUM);
			return currentTurn * TURN_DAMAGE_DELTA;
		}

		public override IGameStateEvent EmitEvent (AbilityAction abilityAction)
		{
			// Without a dispatcher nothing is emitted and null is returned.
			if (Owner.EventDispatcher != null) {
				SequenceEvent abilityEvent = Owner.EventDispatcher.StopBatching();
				NovaEvent eventObj = new NovaEvent(Owner, abilityEvent);
				Owner.EventDispatcher.EmitEvent(eventObj);
				return eventObj;
			}
			
			return null;
		}
		#endregion
	}
}
