/*
 * Placement modes; Manual is 0, Auto 1 and NoSetup 2.
 */
namespace BattleExtension.Enumerations {
    public enum PlacementTypes {
        Manual,
        Auto,
        NoSetup,
    }
}
