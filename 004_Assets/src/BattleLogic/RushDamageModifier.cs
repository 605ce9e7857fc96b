/*
 * Gives its owner a Rush multiplier when it attacks after using exactly its full movement range,
 * whether it has already moved or is about to move to attackerTile. Otherwise it returns a neutral
 * 1.0 tagged Other.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic
{
	public class RushDamageModifier : IDamagePostMultiplier
    {
        private float Bonus;
        private BaseUnit Owner;
        private Board Board;

        public RushDamageModifier(float Bonus, BaseUnit owner, Board board)
        {
            this.Bonus = Bonus;
            this.Owner = owner;
            this.Board = board;
        }

        public DamageMultiplier GetDamageMultiplier(int damage, BaseUnit attacker, ITile attackerTile, BaseUnit defender, ITile defenderTile, DamageType type)
        {
            // When attacking from the current tile, the distance already moved decides.
            var hasToCheckInformerCache = Owner == attacker && attacker.MovedDistance == attacker.MovementRange; // we use information that all distance are calculated so we do not need to do it ourself
            if (attackerTile != attacker.CurrentTile)
            {
                // A different attackerTile means a planned move, so the cached path length from
                // the current tile decides instead; -1 means not cached.
                var distance = Board.GetCachedPathfindDistance(attacker.CurrentTile, attackerTile);
                if (distance == -1)
                {
                    // Fills the board's cache for the current tile as a side effect. If the tile
                    // is still not found, the distance is taken as the full range, which grants
                    // the bonus.
                    Board.PrecacheSingleSourcePathfindDistances(attacker.CurrentTile, attacker);

                    distance = Board.GetCachedPathfindDistance(attacker.CurrentTile, attackerTile);
                    if (distance == -1) distance = attacker.MovementRange;
                }
                hasToCheckInformerCache = Owner == attacker && distance == attacker.MovementRange;
            }

            if (hasToCheckInformerCache)
            {
                return new DamageMultiplier(DamagePartType.Rush, Bonus);
            }

            return new DamageMultiplier(DamagePartType.Other, 1.0);
        }
    }
}
