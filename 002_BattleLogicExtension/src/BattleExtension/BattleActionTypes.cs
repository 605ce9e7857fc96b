namespace BattleExtension
{
    // Defines a set of ids for the battle actions
    public enum BattleActionType
    {
        // Provides a move battle action
        Move = 0,
        // Provides a attack battle action
        Attack = 1,
    }
}
