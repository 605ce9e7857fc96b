/*
 * A single-use ability, cast on one tile, that makes a magical attack on each enemy unit found by
 * a search out to NOVA_RANGE from that tile. ZoneOfTerror gives the searched area, and TargetsFrom
 * narrows it to enemy units. Damage prediction and action building both use those targets and
 * DamageMultiplier, so the preview and the real attack agree. EmitEvent closes the dispatcher's
 * event batch and wraps it in a NovaEvent.
 */
using System;
using System.Collections.Generic;
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;
using HeroLinq;

namespace BattleLogic.Abilities
{
	[Serializable]
	public class Nova : SingleUseAbility, IAbility, ITileTargeatable
	{
		/// <summary>
		/// Both predicates accept everything, so the search is limited only by the range passed to
		/// Start.
		/// </summary>
		private static BFS findTargetsStrategy = new BFS(x => true, y => true);

		public HeroBattleState TurnSystem { private set; get; }

		private static int NOVA_RANGE = 2;
		public static double TURN_DAMAGE_DELTA = 0.2;
		private static int MAX_TURNS_FOR_ACCUM = 5;

		public Nova(BaseUnit unit, HeroBattleState turnSystem) : base(unit)
		{
			TurnSystem = turnSystem;
		}
		
		public override IEnumerable<ITile> ZoneOfTerror(ITile tile, Board board)
		{
			return findTargetsStrategy.Start(tile, NOVA_RANGE, board);
		}
		
		public override IEnumerable<ITargetable> ValidCastTiles (ITile tile, Board board)
		{
			return Enumerable.Repeat((ITargetable)tile, 1);
		}
		
		public IEnumerable<ITile> TargetsFrom(ITile from, Board board)
		{
			var allTilesFromStart = ZoneOfTerror(from, board);
			// A tile counts only if its content is a BaseUnit whose owner differs from the
			// caster's owner.
			return allTilesFromStart.Where(t => !t.IsEmpty(board) && t.GetContent(board).Owner != Owner.Owner && t.GetContent(board) is BaseUnit);
		}

		public IEnumerable<ITile> AffectedTiles(ITile from, Board board)
		{
			var allTilesFromStart = ZoneOfTerror(from, board);
			return allTilesFromStart;
		}
		
		public override Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn (ITile tile, Board board)
		{
			return TargetsFrom(tile, board).Select(t => t.GetContent(board)).OfType<BaseUnit>().ToDictionary(target => target, target =>
			{
				return Owner.MagicalDamagePrediction(target, Owner.CurrentTile, target.CurrentTile, 0, DamageMultiplier());
			});
		}
		
		public override TileObjectAction BuildActionTo(ITile from, IEnumerable<ITile> on, Board board)
		{
			// The attacks use NoCritsMagicalAttackAction and run in sequence.
			var attackActions = TargetsFrom(from, board).Select(t => t.GetContent(board)).OfType<BaseUnit>().Select(target => new NoCritsMagicalAttackAction(Owner, target, 0, DamageMultiplier())).ToArray();				
			var attackSequence = new SequenceAction(attackActions, Owner);
				
			return new AbilityAction(Owner, on.First(), this, attackSequence);				
		}

		public override IEnumerable<TileObjectAction> ValidCastsOn(ITile tile, Board board)
		{

			AbilityAction action = BuildActionTo(tile, Enumerable.Repeat(tile, 1), board) as AbilityAction;
			// No cast is offered when the built sequence holds no attacks, i.e. no enemy unit is
			// in range.
			if (action.Action.Actions.Length > 0)
			{
				return Enumerable.Repeat((TileObjectAction)action, 1);
			}
			return Enumerable.Empty<TileObjectAction>();
		}

		private double DamageMultiplier()
		{
			// Example: turn 0 gives 1 * 0.2 = 0.2; from turn 4 on the count caps at 5, giving 1.0.
			int countTurns = Math.Min(TurnSystem.CurrentTurn() + 1, MAX_TURNS_FOR_ACCUM);
			return countTurns * TURN_DAMAGE_DELTA;
		}

		public override IGameStateEvent EmitEvent(AbilityAction abilityAction)
		{
			if (Owner.EventDispatcher != null) {
				// The batched events become the payload of the NovaEvent; without a dispatcher,
				// null is returned.
				SequenceEvent batchedEvents = Owner.EventDispatcher.StopBatching();
				NovaEvent ne = new NovaEvent(Owner, batchedEvents);
				Owner.EventDispatcher.EmitEvent(ne);
				return ne;
			}
			return null;
		}
	}
}
