/*
 * Exchanges the board positions of two tile objects through the source's Swap on the state's
 * board.
 */
using System;
using BattleLogic.Units;
using BattleLogic.Tiles;
using BattleLogic;

namespace BattleLogic.Actions
{
	[Serializable]
	public class SwapAction : YieldAction
	{

		public SwapAction (TileObject unit, TileObject other) : base(unit)
		{
			this.With = other;
		}

		public TileObject With { get; private set;}

		public override void Apply (HeroBattleState state)
		{
			Source.Swap (With, state.Board);
		}

		/// <summary>
		/// Both objects are found in the other battle by their current tiles, so both tiles must be
		/// occupied there.
		/// </summary>
		public override PlayerAction CopyFrom (HeroBattleState battle)
		{
			var clonned = new SwapAction(SourceFrom(battle),ContentFrom(battle,With.CurrentTile));
			return clonned;
		}

		public override string ToString ()
		{
			return string.Format ("[SwapAction: Exchange={0}, With={1}]", Source, With);
		}
	}
}
