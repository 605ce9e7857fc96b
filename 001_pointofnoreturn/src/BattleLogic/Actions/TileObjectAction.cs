/*
 * Base for actions done by one tile object: the acting player is always read from the source's
 * owner, and finishing the turn goes to the source when it is set.
 */
using BattleLogic;
using BattleLogic.Units;
using System;

namespace BattleLogic.Actions
{
    [Serializable]
	public abstract class TileObjectAction : PlayerAction
	{
		public TileObjectAction (TileObject source)
		{
			this.Source = source;
		}

		public TileObject Source { get; private set; }

		public override BaseHeroPlayer Player {
			get{ return Source.Owner;}
			set{ throw new NotSupportedException ("Owner is deduced from TileObject Source");}
		}

		public override void FinishTurn ()
		{
			if (Source != null) {
				Source.FinishTurn ();
			}
		}

	}
}
