/*
 * Concrete action that does nothing when applied and forecasts zero damage; subclasses override
 * Apply and MyDamagePrediction. SourceFrom finds whatever occupies the source's current tile on
 * another battle's board, which may be a different object or null.
 */
using System;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Actions
{
    public class YieldAction : TileObjectAction
    {
        public YieldAction(TileObject unit) : base(unit)
        {
        }

        protected TileObject ContentFrom(HeroBattleState battle, ITile tile)
        {
            return tile.GetContent(battle.Board);
        }

        protected TileObject SourceFrom(HeroBattleState battle)
        {
            return ContentFrom(battle, Source.CurrentTile);
        }

        public override void Apply(HeroBattleState state)
        {
        }

        public virtual DamagePrediction MyDamagePrediction(ITile from, Func<IStats, IStats> modifier = null)
        {
            return DamagePrediction.Zero;
        }

        public override string ToString()
        {
            return string.Format("[YieldAction: Source={0}]", Source);
        }
    }
}
