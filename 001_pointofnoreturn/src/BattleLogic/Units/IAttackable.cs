/*
 * Declares a target with a damage system that can take integer damage.
 */
namespace BattleLogic.Units
{
	public  interface IAttackable
	{
        DamageSystem DamageSystem { get; }
		void TakeDamage(int damage);
	}
}
