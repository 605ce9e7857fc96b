/*
 * Moves a tile object to a destination tile on the board of the state passed to Apply.
 */
using System;
using BattleLogic.Units;
using BattleLogic.Tiles;
using BattleLogic;

namespace BattleLogic.Actions
{
	[Serializable]
	public class MoveAction : YieldAction
	{
		public MoveAction (TileObject unit, ITile to) : base(unit)
		{
			this.To = to;
		}

		public ITile To { get; private set;}

		public override void Apply (HeroBattleState state)
		{
			Source.Move (To, state.Board, false);
		}

		/// <summary>
		/// The source is found in the other battle by its current tile, while the same destination
		/// tile object is reused.
		/// </summary>
		public override PlayerAction CopyFrom (HeroBattleState battle)
		{
			var clonned = new MoveAction(SourceFrom(battle),To);
			return clonned;
		}

		public override string ToString ()
		{
			return string.Format ("[MoveAction: Source={0}, To={1}]", Source, To);
		}
	}
}
