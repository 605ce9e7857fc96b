using BattleLogic.Tiles;
using BattleLogic.Units;
using System;
using BattleLogic;

namespace BattleLogic.Actions
{
    [Serializable]
    public class YieldAction : TileObjectAction
    {
		public YieldAction (TileObject unit) : base(unit)
		{
		}

		/// <summary>
		/// Finds whatever object occupies the tile in the given battle; this is how actions are
		/// moved onto cloned states.
		/// </summary>
		protected TileObject ContentFrom(HeroBattleState battle, ITile tile){
			return tile.GetContent (battle.Board);
		}

		/// <summary>
		/// Resolves the source by the tile it stands on now, not by identity.
		/// </summary>
		protected TileObject SourceFrom (HeroBattleState battle)
		{
			return ContentFrom(battle,Source.CurrentTile);
		}

		public override PlayerAction CopyFrom (HeroBattleState battle)
		{
			return new YieldAction (SourceFrom (battle));
		}

		public override void Apply (HeroBattleState state)
		{
			//Basically does nothing, but this is an idempotent (meta-renunciation) of every action
			//It can also be used for passing turns
		}

		/// <summary>
		/// Actions that deal no damage predict zero; attack actions override this.
		/// </summary>
		public virtual DamagePrediction MyDamagePrediction (ITile from)
		{
			return DamagePrediction.Zero;
		}

		public override string ToString ()
		{
			return string.Format ("[YieldAction: Source={0}]", Source);
		}
    }
}
