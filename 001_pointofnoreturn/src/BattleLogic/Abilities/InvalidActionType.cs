/*
 * Enumerates the reasons an action can be reported as invalid.
 */
namespace BattleLogic.Abilities
{
    public enum InvalidActionType
    {
        RangeInMelee,
        TileBehindInvalid
    }
}
