/*
 * Passive ability that keeps a BattleFieldControlEffect on each movable neighbouring tile
 * connected both ways to its owner's tile. The effects are removed from the old neighbours before
 * each move or removal from the board, and placed again after each move or addition, so the zone
 * follows the unit.
 */
using System;
using System.Collections.Generic;
using HeroLinq;
using BattleLogic.Abilities;
using BattleLogic.Effects;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic
{
	public class ZoneOfControl : IAbility, IPassiveAbility
	{
		BaseUnit owner;
		IList<BattleFieldControlEffect> effects;
		Board board;

		public ZoneOfControl (BaseUnit unit, Board board)
		{
			// Six effects, one per neighbour index: the i-th neighbour always gets effects[i], so
			// the same instance can be found again when removing.
			effects = Enumerable.Range (1, 6).Select (_ => new BattleFieldControlEffect (unit)).ToArray ();
			this.board = board;
			owner=unit;

			AddEffects ();
			InitEvents ();
		}

		private void InitEvents( ){
			owner.OnAfterMoveEventHandler.AddAction ((obj) => AddEffects());
			owner.OnBeforeMoveEventHandler.AddAction ((obj) => RemoveEffects());
			owner.OnAddToBoardEventHandler.AddAction ((obj) => AddEffects());
			owner.OnRemoveFromBoardEventHandler.AddAction ((obj) => RemoveEffects());
		}

		private void RemoveEffects(){
			var neighbors = owner.CurrentTile.Neighbors ().ToArray ();
			for (int i = 0; i < neighbors.Length; i++) {
				neighbors [i].RemoveTerrainEffect (board, effects [i]);
			}
		}

		private void AddEffects(){
			if (owner.ExistsOnBoard) {
				var neighbors = owner.CurrentTile.Neighbors ().ToArray ();
				for (int i = 0; i < neighbors.Length; i++) {
					if (neighbors [i].AreSymetricallyConnected (owner.CurrentTile)&&neighbors[i].Movable) {
						neighbors [i].AddTerrainEffect (board, effects [i]);
					}
				}
			}
		}
	}
}
