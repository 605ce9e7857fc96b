/*
 * Float ability factor looked up per UnitClass.
 */
namespace BattleLogic.Utils {
    public interface IAbilityFactorProvider {
        float AbilityFactor(UnitClass unit);
    }
}
