/*
 * Scaling function mapping a stat value and a level to a scaled double.
 */
namespace BattleExtension.Configuration
{
	public interface ILevelScaleFunction
	{
		double Apply(double statValue, int level);
	}
}
