/*
 * Pairs a board with a player as a serializable context, and declares building a value from such a
 * context.
 */
namespace BattleLogic
{
	namespace Units
	{
		[System.Serializable()]
		public struct TileObjectContext
		{
			public Board board;
			public BaseHeroPlayer player;
		}
	}
	public interface ContextualCopy<A,Context>
	{
		A CopyFrom(Context context);
	}
}
