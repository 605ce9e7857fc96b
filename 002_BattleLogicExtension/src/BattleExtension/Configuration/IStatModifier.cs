/*
 * Produces unit stats adjusted for a level and exposes its scale function.
 */
namespace BattleExtension.Configuration
{
    public interface IStatModifier
    {
        ILevelScaleFunction ScaleFunction { get; }

        IUnitStats Apply(IUnitStats stats, int level);
    }
}
