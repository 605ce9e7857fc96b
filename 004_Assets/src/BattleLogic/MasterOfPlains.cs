/*
 * A passive ability that adds one damage modifier, built from DamageBonus, to its owner at
 * construction; nothing here removes it.
 */
using BattleLogic.Units;
using BattleLogic.Abilities;

namespace BattleLogic
{
	public class MasterOfPlains : IAbility, IPassiveAbility
	{
		BaseUnit owner;
		public double DamageBonus;

		public MasterOfPlains(BaseUnit unit, double damageBonus)
		{
			owner = unit;
			DamageBonus = damageBonus;
			AddModifiers();
		}

		private void AddModifiers()
		{
			owner.AddDamageBonus(new MasterOfPlainsDamageModifier(owner, DamageBonus));
		}
	}
}
