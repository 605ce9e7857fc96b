/*
 * Movable, non-hindering tile with no defending bonus that builds a VillageEffect at construction,
 * given itself, the battle state and the heal percentage.
 */
using BattleLogic.Abilities;
using System;

namespace BattleLogic.Tiles
{
	[Serializable]
	public class VillageTile : Tile
	{
		public VillageEffect VillageEffect;
		public VillageTile (ITile[,] positions, int x, int y, int height, int offset, HeroBattleState state, double healPercentage, double heightBonus = 0.3) :
	base(positions, x, y, true, false, height, 0, heightBonus, offset)
		{
			VillageEffect = new VillageEffect (this, state, healPercentage);
		}
	}
}
