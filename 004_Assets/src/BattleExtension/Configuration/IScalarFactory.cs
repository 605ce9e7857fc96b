/*
 * Factory returning an ILevelScaleFunction for a given name string.
 */
namespace BattleExtension.Configuration
{
	public interface IScalarFactory
	{
		ILevelScaleFunction getScaleFunctionNamed(string name);
	}
}
