/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
using BattleExtension;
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
