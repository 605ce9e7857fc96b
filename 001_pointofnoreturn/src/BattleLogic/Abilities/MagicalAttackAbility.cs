/*
 * Reuses the ordinary attack's targeting and swaps only the action for a magical attack and the
 * prediction for a magical one. Reach and the melee restriction are inherited unchanged.
 */
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;
using System;
using System.Collections.Generic;

namespace BattleLogic.Abilities
{
    [Serializable]
    public class MagicalAttackAbility : AttackAbility
    {
        public MagicalAttackAbility(SimpleRanged unit)
            : base(unit)
        {
        }
        
        public override TileObjectAction BuildActionTo(ITile from, ITile to, Board board)
        {
            return new MagicalAttackAction(Owner, to.GetContent(board) as BaseUnit);
        }

        public override IEnumerable<KeyValuePair<BaseUnit, DamagePrediction>> AllDamagePredictionsOn(ITile tile, Board board)
        {
            foreach (var target in ValidCastTiles(tile, board))
            {
                var enemy = target as BaseUnit;
                // The physical prediction passes null as its last argument, while this call passes
                // 1d.
                yield return new KeyValuePair<BaseUnit, DamagePrediction>(enemy, Ranged.MagicalDamagePrediction(enemy, tile, null, 0d, 1d));
            }
        }
    }
}
