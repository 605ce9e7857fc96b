/*
 * Base IStats looked up per UnitClass.
 */
namespace BattleLogic.Utils {
    public interface IBaseClassStatProvider {
        IStats StatsFor(UnitClass klass);
    }
}
