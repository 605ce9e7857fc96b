/*
 * Target that has a damage system and owner and takes damage from an attacker.
 */
namespace BattleLogic.Units {
    public interface IAttackable {
        DamageSystem DamageSystem { get; }
        BaseHeroPlayer Owner { get; }
        void TakeDamage(int damage, BaseUnit attacker);
    }
}
