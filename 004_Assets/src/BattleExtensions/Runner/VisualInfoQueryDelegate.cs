/*
 * Answers UnitVisualInfoDelegate lookups by forwarding each unit to
 * BattleRunner.GetVisualInfoQuery, holding only the runner passed to its constructor.
 */
using BattleExtension;
using BattleLogic.Units;

namespace BattleExtensions.Runner
{
    public class VisualInfoQueryDelegate : UnitVisualInfoDelegate
    {
        BattleRunner runner;
        public VisualInfoQueryDelegate(BattleRunner _runner)
        {
            runner = _runner;
        }

        public IUnitVisualInfo GetVisualInfoForUnit(BaseUnit unit)
        {
            return runner.GetVisualInfoQuery(unit);
        }
    }
}
