/*
 * Defines an area ability that puts fire effects on a movable tile within range 3 of the caster
 * and on that tile's movable neighbours. Target tiles come from an attack breadth-first search.
 * Each chosen tile produces an AbilityAction wrapping one AddFireEffectAction per affected tile,
 * and these actions are memoised per target tile. Damage predictions and the zone of terror reuse
 * the same footprint of target plus neighbours, and the batched events are nested into one
 * RainOfFireEvent.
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
	public class RainOfFire : SingleUseAbility
	{
		private int Range = 3;
		private AttackBFS findTargetsStrategy;

		public HeroBattleState TurnSystem { private set; get; }

		public RainOfFire(SimpleRanged unit, HeroBattleState turnSystem) : base(unit)
		{
			TurnSystem = turnSystem;
			findTargetsStrategy = new AttackBFS(unit);
		}

		public override IEnumerable<ITile> ZoneOfTerror(ITile tile, Board board)
		{
			var allTilesFromStart = findTargetsStrategy.Start(tile, Range, board);
			// Each movable tile in range expands to itself plus its neighbours. Distinct drops
			// tiles that overlapping footprints share; for example, two adjacent targets each
			// cover the other.
			return allTilesFromStart.Where(t => t.Movable).SelectMany(t => Enumerable.Repeat(t, 1).Concat(t.Neighbors())).Distinct();
		}

		public override TileObjectAction BuildActionTo(ITile from, ITile on, Board board)
		{
			// Passes a fresh dictionary, so actions built here are never shared with the
			// ValidCastsOn cache.
			return CastRainOfFire(on, board, new Dictionary<ITile, AbilityAction>());
		}

		public IEnumerable<ITile> TargetsFrom(ITile from, Board boardb)
		{
			// Neighbours are filtered by Movable as well as the centre tile, so tiles that are not
			// movable get no fire.
			return Enumerable.Concat(Enumerable.Repeat(from, 1), from.Neighbors()).Where(t => t.Movable);
		}

		/// <summary>
		/// Lives as long as the ability instance and is keyed only on the target tile, so once a
		/// tile's action is built it is returned on later calls whatever board is passed.
		/// </summary>
		private Dictionary<ITile, AbilityAction> cache = null;
		public override IEnumerable<TileObjectAction> ValidCastsOn(ITile tile, Board board)
		{
			if (cache == null)
			{
				cache = new Dictionary<ITile, AbilityAction>();
			}
			return ValidCastTiles(tile, board).Select(t => CastRainOfFire(t as ITile, board, cache)).OfType<TileObjectAction>();
		}

		public override IEnumerable<ITargetable> ValidCastTiles(ITile tile, Board board)
		{
			return findTargetsStrategy.Start(tile, Range, board).Where(t => t.Movable).OfType<ITargetable>();
		}

		public override IEnumerable<KeyValuePair<BaseUnit, DamagePrediction>> AllDamagePredictionsOn(ITile tile, Board board)
		{
			return ValidCastTiles(tile, board).OfType<ITile>().SelectMany(t => TargetsFrom(t, board)).Select(t => t.GetContent(board)).OfType<BaseUnit>().Select(
				target =>
				{			
					// Predicts magical damage using the target's own tile for both positions, with
					// the fixed arguments -0.75 and 1. A unit inside the footprints of two target
					// tiles is listed once per footprint.
					return new KeyValuePair<BaseUnit, DamagePrediction>(target, Owner.MagicalDamagePrediction(target, target.CurrentTile, target.CurrentTile, -0.75, 1));
				});
		}

		private AbilityAction CastRainOfFire(ITile tile, Board board, Dictionary<ITile, AbilityAction> cache)
		{
			AbilityAction created = null;
			// TryGetValue leaves created null on a miss, so a miss falls through to building a new
			// action.
			cache.TryGetValue(tile, out created);
			if (created != null)
			{
				return created; //just use existing field if it presents in cache
			}
			TileObjectAction[] addFire = TargetsFrom(tile, board).Select(t => new AddFireEffectAction(Owner, t, TurnSystem, 0.25)).ToArray();
			// Stores the new action in the cache and returns it in one expression.
			return cache[tile] = new AbilityAction(Owner, tile, this, new SequenceAction(addFire));
		}

		public override IGameStateEvent EmitEvent ()
		{
			if (Owner.EventDispatcher != null) {
				SequenceEvent batchedEvents = Owner.EventDispatcher.StopBatching();
				RainOfFireEvent rofe = new RainOfFireEvent(Owner, batchedEvents);
				Owner.EventDispatcher.EmitEvent(rofe);
				return rofe;
			}
			return null;
		}
	}
}
