namespace BattleLogic {
    /// <summary>
    /// An object that never changes once built: copies of a game state share it instead of copying it.
    /// </summary>
    public interface Immutable {
    }
}
