/*
 * Computes a unit's XP from its killing blows, damage dealt and stack sizes.
 */
namespace BattleExtension.Formulas
{
    public interface IXpFormula
    {
        int CalculateXP(UnitType unitType, int killingBlows, int damageDealt, int stackSize, int fullStackSize);
    }
}
