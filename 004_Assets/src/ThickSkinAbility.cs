/*
 * Adds a ThickSkinDamageModifier built from the given bonus to the unit when constructed.
 */
using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Units;

public class ThickSkinAbility : IAbility, IPassiveAbility {

    public double DamageBonus;

    public ThickSkinAbility(BaseUnit unit, double damageBonus) {
        DamageBonus = damageBonus;
        unit.AddDamageBonus(new ThickSkinDamageModifier(unit, damageBonus));
    }

}
