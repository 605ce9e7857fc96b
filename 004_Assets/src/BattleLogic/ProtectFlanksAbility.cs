/*
 * A passive ability that, when constructed, adds a ProtectedFlanksDamageModifier with the given
 * bonus to the unit's damage bonuses.
 */
using BattleLogic.Abilities;
using BattleLogic.Units;
using HeroLinq;

namespace BattleLogic
{
	public class ProtectedFlanksAbility : IAbility, IPassiveAbility
	{
		private BaseUnit owner;
		private Board board;
		public float DamageBonus;
		
		public ProtectedFlanksAbility (BaseUnit unit, Board board, float damageBonus)
		{
			owner = unit;
			this.board = board;
			DamageBonus = damageBonus;
			AddModifiers ();
		}
		
		private void AddModifiers ()
		{
			// The bonus is passed by value, so later changes to DamageBonus don't reach this
			// modifier.
			owner.AddDamageBonus (new ProtectedFlanksDamageModifier (DamageBonus, owner, board));
		}
	}
}
