/*
 * Movement is Walking (0) or Flying (1).
 */
namespace BattleLogic.Units {
    public enum MovementType {
        Walking,
        Flying,
    }
}
