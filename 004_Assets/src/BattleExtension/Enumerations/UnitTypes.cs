/*
 * Unit kinds; Undefined is 0, the default for an unset field.
 */
namespace BattleExtension.Enumerations {
    public enum UnitTypes {
        Undefined,
        Guardian,
        Archer,
        Warrior,
        Cavalry,
        Mage,
        Pike,
        Boss,
        Environment
    }
}
