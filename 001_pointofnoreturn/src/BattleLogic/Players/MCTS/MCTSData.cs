/*
 * Per-node search record: the battle state, the fixed list of moves children are built from, and
 * win and visit counts that UpdateStats grows by one result each call.
 */
using System;
using System.Collections.Generic;

using HeroLinq;
using BattleLogic.Actions;

namespace BattleLogic.Players.MCTS
{
	[Serializable]
	public class MCTSData
	{
		public MCTSData(HeroBattleState battle, IEnumerable<TileObjectAction> moves) {
			Moves = moves.ToArray();
			BattleState = battle;
		}
		/// <summary>
		/// Without a move list, every action of the state's current player is taken.
		/// </summary>
		public MCTSData(HeroBattleState battle) : this(battle, battle.CurrentPlayer().Actions(battle.Board)) {

		}

		public double Won { get; private set; }
		public int Total { get; private set; }
		public int? LastActionIndex { get; private set; }
		public TileObjectAction[] Moves {get; private set;}
		public HeroBattleState BattleState { get; private set; }


		public void UpdateStats(GameResult result) {
			// Won adds the result's MatchValue, so it may be fractional while Total counts visits.
			Won += result.MatchValue();
			Total++;
		}
	}
}
