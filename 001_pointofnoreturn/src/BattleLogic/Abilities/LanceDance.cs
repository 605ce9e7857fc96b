/*
 * Defines an ability for a ranged unit that swaps places with an enemy within its attack range and
 * then attacks it. Candidate targets come from a breadth-first attack search. Each target becomes
 * an AbilityAction wrapping a swap followed by an attack. The events batched while that action
 * runs are nested into one LanceDancedEvent.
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
	public class LanceDance : SingleUseAbility
	{
		private BFS attackStrategy = null;

		public LanceDance(SimpleRanged unit) : base(unit)
		{
			attackStrategy = new AttackBFS(unit);
		}

		public SimpleRanged RangedUnit { get { return Owner as SimpleRanged; } }

		public override IEnumerable<ITile> ZoneOfTerror(ITile tile, Board board)
		{
			return tile.Neighbors();
		}
		
		public override IEnumerable<ITargetable> ValidCastTiles (ITile tile, Board board)
		{
			// Searches out from the given tile to the unit's Range and keeps the tiles whose
			// content the owner can attack; the next line maps each of them to the object standing
			// on it.
			var attackableTiles = attackStrategy.Start(tile, RangedUnit.Range, board).AttackableBy(Owner, board);
			return attackableTiles.Select(atile => atile.GetContent(board));
		}
		
		public override IEnumerable<KeyValuePair<BaseUnit, DamagePrediction>> AllDamagePredictionsOn (ITile tile, Board board)
		{
			foreach(var target in ValidCastTiles(tile, board))
			{
				BaseUnit enemy = target as BaseUnit;
				// Each cast target is cast to BaseUnit. The prediction uses the enemy's tile and
				// the owner's current tile, not the tile passed in.
				yield return new KeyValuePair<BaseUnit, DamagePrediction>(enemy, Owner.PhysicalDamagePrediction(enemy, enemy.CurrentTile, Owner.CurrentTile));
			}
		}

		public override IEnumerable<TileObjectAction> ValidCastsOn(ITile tile, Board board)
		{
			return ValidCastTiles(tile, board).OfType<TileObject>().Select(t => BuildActionTo(tile, t.CurrentTile, board));
		}
		
		public override TileObjectAction BuildActionTo(ITile from, ITile on, Board board)
		{
			TileObject enemyunit = on.GetContent(board);

			// Order matters here: within the sequence, the swap is applied before the attack.
			TileObjectAction[] actions = { 
				new SwapAction(Owner, enemyunit),
				new AttackAction(Owner,enemyunit as BaseUnit, 0)
			};
			var sequence = new SequenceAction(actions);
			
			return new AbilityAction(Owner, on, this, sequence);
		}

		public override IGameStateEvent EmitEvent ()
		{
			if (Owner.EventDispatcher != null) {
				// Stops the batching that AbilityAction.Apply started and nests the collected
				// events inside the emitted LanceDancedEvent; with no dispatcher, nothing was
				// batched and null is returned.
				SequenceEvent batchedEvents = Owner.EventDispatcher.StopBatching();
				LanceDancedEvent lde = new LanceDancedEvent(Owner, batchedEvents);
				Owner.EventDispatcher.EmitEvent(lde);
				return lde;
			}
			return null;
		}
	}
}
