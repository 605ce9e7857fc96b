/*
 * Three environment unit kinds, numbered 0 to 2 in declaration order.
 */
namespace BattleExtension.Enumerations {
    public enum EnvironmentUnitTypes {
        Mortar,
        Barrel,
        Tree
    }
}
