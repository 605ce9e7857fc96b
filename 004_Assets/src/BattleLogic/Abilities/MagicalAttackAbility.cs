/*
 * Changes the inherited attack to deal magical damage. It keeps AttackAbility's targeting and
 * zone, but builds MagicalAttackAction and predicts with MagicalDamagePrediction.
 */
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;
using System.Collections.Generic;
using HeroLinq;

namespace BattleLogic.Abilities
{
	public class MagicalAttackAbility : AttackAbility
	{
        public MagicalAttackAbility(SimpleRanged unit) : base(unit)
        {
        }

        public override TileObjectAction BuildActionTo(ITile from, IEnumerable<ITile> to, Board board)
        {
            // Same shape as the base attack: first tile's occupant as target, with the same
            // trailing arguments.
            return new MagicalAttackAction(Owner, to.First().GetContent(board) as BaseUnit, 0, 1);
        }

        public override Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn(ITile tile, Board board)
        {
            var dict = new Dictionary<BaseUnit, DamagePrediction>();
            foreach (var target in this.ValidCastTiles(tile, board))
            {
                var enemy = target as BaseUnit;
                // The prediction mirrors the physical one in the base class, but uses the magical
                // call with its own argument list.
                dict.Add(enemy, Ranged.MagicalDamagePrediction(enemy, tile, null, 0, 1));
            }
            return dict;
        }
    }
}
