/*
 * Damage is Physical (0) or Magical (1).
 */
namespace BattleLogic {
    public enum DamageType {
        Physical,
        Magical
    }
}
