/*
 * Makes a tile impassable: Affect wraps the target in HinderingTile, whose Hinders returns true
 * for every object without consulting the wrapped tile.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Effects
{
    internal class HinderingTile : TileDecorator 
    {
        public HinderingTile(ITile target) : base(target, 0)
        {

        }

        public override bool Hinders(TileObject unit)
        {
            return true;
        }
    }

    public class HinderingEffect : TerrainEffect
    {

        public HinderingEffect()
        {
        }

        public override ITile Affect(ITile target)
        {
            return new HinderingTile(target);
        }
    }

}
