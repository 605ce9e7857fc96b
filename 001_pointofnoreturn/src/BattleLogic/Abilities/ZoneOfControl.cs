/*
 * Places a battlefield control effect on each connected, movable neighbour of a unit and keeps
 * those effects in step with the unit's position. The effects are removed before the unit moves or
 * leaves the board, and re-added after it moves or is placed.
 */
using System;
using BattleLogic.Units;
using BattleLogic.Tiles;
using BattleLogic.Effects;
using System.Collections.Generic;
using HeroLinq;

namespace BattleLogic.Abilities
{
	[Serializable]
	public class ZoneOfControl
	{
		private BaseUnit owner;
		private IList<BattleFieldControlEffect> effects;
		private Board board;
		
		public ZoneOfControl(BaseUnit unit, Board board)
		{
			// Six effect objects, one per neighbour slot. Index i pairs with the i-th neighbour,
			// so the same instance can later be removed from the same tile.
			effects = Enumerable.Range(1,6).Select(_ => new BattleFieldControlEffect(unit)).ToArray();
			this.board = board;
			owner = unit;
			AddEffects();
			InitEvents();
		}

		private void InitEvents()
		{
			owner.OnAfterMoveEventHandler.AddAction((_) => { AddEffects(); });
			owner.OnBeforeMoveEventHandler.AddAction((_) => { RemoveEffects(); });
			owner.OnAddToBoardEventHandler.AddAction((_) => { AddEffects();});
			owner.OnRemoveFromBoardEventHandler.AddAction((_) => { RemoveEffects();});
		}

		private void RemoveEffects()
		{
			var neighbors = owner.CurrentTile.Neighbors().ToArray();
			for(int i = 0; i < neighbors.Length; ++i)
			{
				// Removal runs for every neighbour, including ones AddEffects skipped, and relies
				// on the neighbours coming in the same order as when the effects were added.
				neighbors[i].RemoveTerrainEffect(board, effects[i]);
			}
		}

		private void AddEffects() 
		{
			if (owner.ExistsOnBoard)
			{
				var neighbors = owner.CurrentTile.Neighbors().ToArray();
				for(int i = 0; i < neighbors.Length; ++i)
				{
					// Only tiles that are connected to the owner in both directions and are
					// movable receive the effect.
					if (neighbors[i].AreSymetricallyConnected(owner.CurrentTile) && neighbors[i].Movable)
					{
						neighbors[i].AddTerrainEffect(board, effects[i]);
					}
				}
			}
		}

	}
}
