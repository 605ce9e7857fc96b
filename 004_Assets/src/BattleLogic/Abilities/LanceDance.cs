/*
 * Lets a ranged unit pick a target it could attack within its range, swap places with it, then
 * attack it, all as one ability action. ValidCastTiles feeds both ValidCastsOn and the damage
 * predictions, and BuildActionTo builds the swap-then-attack sequence. EmitEvent wraps the
 * dispatcher's batched events in a single LanceDancedEvent. InvalidCastsFrom reports adjacent
 * blockers that cannot be moved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BattleLogic.StatsModifiers;
using BattleLogic.Tiles;
using BattleLogic.Units;
using BattleLogic.Actions;

namespace BattleLogic.Abilities
{
	public class LanceDance : SingleUseAbility, INonCastable
	{
		BFS attackStrategy;

		public LanceDance(SimpleRanged unit) : base(unit)
		{
			attackStrategy = new AttackBFS(unit);
		}

		public SimpleRanged RangedUnit{
			get{
				return (Owner as SimpleRanged);
			}
		}

	  	/// <summary>
	  	/// The threat zone is only the adjacent ring, not the full range used for casting.
	  	/// </summary>
	  	public override IEnumerable<ITile> ZoneOfTerror(ITile tile, Board board)
		{
			return tile.Neighbors();
		}

		public override IEnumerable<ITargetable> ValidCastTiles(ITile tile, Board board)
		{
			// BFS reaches out to the unit's range and keeps only tiles the owner can attack and
			// whose content can be relocated, because the swap step moves the target.
			return attackStrategy.Start(tile, RangedUnit.Range, board, null, null)
				.AttackableBy(Owner, board)
				.Where(t => t.GetContent(board).CanBeRelocated)
				.Select(atile => atile.GetContent(board));
		}

		public override Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn(ITile tile, Board board)
		{
			var dict = new Dictionary<BaseUnit, DamagePrediction>();
			foreach (var target in ValidCastTiles (tile, board)) {
				var unit = target as BaseUnit;
				dict.Add (unit, Owner.PhysicalDamagePrediction (unit, unit.CurrentTile, Owner.CurrentTile));
			}
			return dict;
		}

		public override System.Collections.Generic.IEnumerable<BattleLogic.Actions.TileObjectAction> ValidCastsOn (ITile tile, Board board)
		{
			return ValidCastTiles (tile, board).OfType<TileObject> ().Select (t => BuildActionTo (tile, new ITile[] { t.CurrentTile }, board));
		}


		public override BattleLogic.Actions.TileObjectAction BuildActionTo (ITile from, System.Collections.Generic.IEnumerable<ITile> on, Board board)
		{
			var target = on.First ().GetContent (board);
			// The swap is listed before the attack, so the attack comes after the two units have
			// exchanged places.
			var seq = new SequenceAction (new TileObjectAction[]{ new SwapAction (Owner, target), new AttackAction (Owner, target as BaseUnit, 0, 1) });
			var abAction = new AbilityAction (Owner, on.First(), this, seq);
			return abAction;
		}
			
		public override IGameStateEvent EmitEvent (AbilityAction abilityAction)
		{
			if (Owner.EventDispatcher != null) {
				var seq = Owner.EventDispatcher.StopBatching ();
				var evt = new LanceDancedEvent(Owner, seq);
				Owner.EventDispatcher.EmitEvent (evt);
				return evt;
			} else {
				return null;
			}
		}


		public IEnumerable<IInvalidAction> InvalidCastsFrom(ITile tile, Board board)
		{
			var dirs = tile.AllDirections();
			// Take(1) yields at most one invalid entry per direction.
			return dirs.SelectMany(direction => InvalidDirection(direction, tile, board).Take (1));
		}

		private IEnumerable<IInvalidAction> InvalidDirection(IEnumerable<ITile> direction, ITile tile, Board board)
		{
			// Only the first tile in each direction is checked. An empty tile, or one whose
			// content can be relocated, gives nothing.
			var distance1 = direction.Take(1).ToArray();
			if (distance1.Length == 1 &&
				!distance1[0].IsEmpty(board) && 
			    !distance1[0].GetContent(board).CanBeRelocated) {
				return Enumerable.Repeat (InvalidAction.Locked(distance1[0]), 1);
			}

			return Enumerable.Empty<IInvalidAction>();
		}
	}
}
