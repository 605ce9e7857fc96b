/*
 * Spawn slot: player number, slot index and board coordinates.
 */
namespace BattleExtension.Configuration
{
	public interface ISpawnData
	{
		int Player { get; }
		int Index { get; }
		int X { get; }
		int Y { get; }
	}
}
