/*
 * Effects that replace a tile with the one Affect returns.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Effects
{
	public abstract class TerrainEffect : Effect<ITile>
	{
		public abstract ITile Affect(ITile target);
	}
}
