/*
 * Declares an empty BattleInteractions class in the BattleView namespace.
 */
namespace BattleView
{
	public class BattleInteractions
	{
	}
}
