/*
 * Species values; Undefined is 0, the default of an unset field.
 */
namespace BattleExtension.Enumerations {
    public enum SpecieTypes {
        Undefined,
        Human,
        Orc,
        Dwarf,
        Bandit,
        Imperialist
    }
}
