/*
 * Game over a turn system; the type parameters hide the same-named types inside.
 */
namespace BattleLogic.TurnBasedGame {
    public interface IGame<GameState, BaseHeroPlayer> {
        ITurnSystem<BaseHeroPlayer> TurnSystem();
        BaseHeroPlayer Winner();
        GameState CurrentState();
    }
}
