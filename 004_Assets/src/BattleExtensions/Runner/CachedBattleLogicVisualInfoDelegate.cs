/*
 * Answers UnitVisualInfoDelegate lookups by forwarding each unit to
 * BattleRunner.GetVisualInfoForUnit, keeping no state besides the runner given at construction.
 */
using BattleExtension;
using BattleLogic.Units;

namespace BattleExtensions.Runner
{
    public class CachedBattleLogicVisualInfoDelegate: UnitVisualInfoDelegate
    {
        BattleRunner runner;
        public CachedBattleLogicVisualInfoDelegate(BattleRunner _runner)
        {
            runner = _runner;
        }

        public IUnitVisualInfo GetVisualInfoForUnit(BaseUnit unit)
        {
            return runner.GetVisualInfoForUnit(unit);
        }
    }
}
