using BattleExtension;
using BattleLogic.TileVisitors;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleView
{
    public class UnitActionPrediction
    {
        public UnitActionPrediction ()
        {
        }
    }
}
