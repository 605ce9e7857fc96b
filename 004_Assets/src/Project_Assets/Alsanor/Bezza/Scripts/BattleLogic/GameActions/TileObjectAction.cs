using System;
using BattleLogic.Units;

namespace BattleLogic.Actions
{
    public abstract class TileObjectAction : PlayerAction
    {
        public TileObject Source { get; private set; }

        public override BaseHeroPlayer Player { get { return Source.Owner; } 
            set { throw new NotSupportedException("Owner is deduced from TileObject Source"); } }

        public TileObjectAction(TileObject source)
        {
            this.Source = source;
        }

        public override void FinishTurn()
        {
            if (Source != null)
            {
                Source.FinishTurn();
            }
        }

    }
}
