namespace BattleLogic.Abilities {
    /// <summary>
    /// An ability that works on its own (through modifiers and events) and is never cast.
    /// </summary>
    public interface IPassiveAbility : IAbility {
    }
}
