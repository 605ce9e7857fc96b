/*
 * Declares an internal effect that maps a target to its affected result.
 */
namespace BattleLogic.Effects
{
    internal interface Effect<Target>
    {
        Target Affect(Target target);
    }
}
