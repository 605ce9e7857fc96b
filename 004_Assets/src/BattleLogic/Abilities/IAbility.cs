namespace BattleLogic.Abilities {
    /// <summary>
    /// What every ability of a unit is; what it can do stands in IActiveAbility, IPassiveAbility and IEventAwareAbilty.
    /// </summary>
    public interface IAbility {
    }
}
