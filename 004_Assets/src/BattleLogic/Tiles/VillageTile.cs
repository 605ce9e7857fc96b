/*
 * A movable, non-hindering tile with no defending bonus that owns a heal effect built from itself,
 * the battle state and a heal percentage.
 */
using BattleLogic.Effects;

namespace BattleLogic.Tiles
{
    public class VillageTile : Tile
    {

        public HealEffect VillageEffect;

		public VillageTile(ITile[,] positions, int x, int y, TileType type, int height, int offset, HeroBattleState state, double healPercentage, double heightBonus = 0.3) : base(positions, x,y, type, true, false, height, 0, heightBonus, offset){
            VillageEffect = new HealEffect(this, state , healPercentage);
        }
    }
}
