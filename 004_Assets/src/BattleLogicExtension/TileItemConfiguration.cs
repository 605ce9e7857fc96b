/*
 * Declares TileItemConfiguration, a class whose only member is an empty public constructor.
 */
namespace BattleLogicExtension
{
	public class TileItemConfiguration
	{
		public TileItemConfiguration ()
		{
		}
	}
}
