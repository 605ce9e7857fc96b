/*
 * Abilities with an owning unit that turn an AbilityAction into a game-state event.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Abilities {
    /// <summary>
    /// For the three reasons, see InvalidActionType.
    /// </summary>
    public interface IEventAwareAbilty : IAbility {
        BaseUnit Owner { get; }
        IGameStateEvent EmitEvent(AbilityAction abilityAction);
    }
}
