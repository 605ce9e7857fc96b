/*
 * A passive ability that, as soon as it is constructed, registers an EvasionDamageModifier built
 * from DamageBonus on its unit.
 */
namespace BattleLogic
{
    public class EvasionAbility : Abilities.IAbility, Abilities.IPassiveAbility
    {
        Units.BaseUnit owner;
        public float DamageBonus;

        public EvasionAbility(Units.BaseUnit unit, float damageBonus)
        {
            owner = unit;
            DamageBonus = damageBonus;
            AddModifiers();
        }

        void AddModifiers()
        {
            owner.AddDamageBonus(new EvasionDamageModifier(DamageBonus, owner));
        }
    }
}
