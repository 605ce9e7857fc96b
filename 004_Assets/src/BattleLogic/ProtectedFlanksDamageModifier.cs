/*
 * Counts allied units on the owner's symmetrically connected neighbor tiles and turns each into a
 * Bonus share of the damage. The result is a positive ProtectedFlanks part when the owner attacks,
 * a negative one when it defends, and a zero Other part otherwise.
 */
using System.Linq;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic
{
    public class ProtectedFlanksDamageModifier : IDamagePartModifier
    {
        private float Bonus;
        private BaseUnit Owner;
        private Board Board;

        public ProtectedFlanksDamageModifier(float Bonus, BaseUnit owner, Board board)
        {
            this.Bonus = Bonus;
            this.Owner = owner;
            this.Board = board;
        }

        public DamagePart GetDamagePart(int damage, BaseUnit attacker, ITile attackerTile, BaseUnit defender, ITile defenderTile, DamageType type)
        {
            // When the owner attacks, the tile passed for the attacker is used, not the owner's
            // current tile.
            ITile ownerTile = Owner == attacker ? attackerTile : defenderTile;
            var symmetricNeighbors = ownerTile.Neighbors().Where(t => ownerTile.AreSymetricallyConnected(t));
            var totalBonus = 0f;
            foreach (var tile in symmetricNeighbors)
            {
                var unit = tile.GetContent(Board) as BaseUnit;
                if (unit != null)
                {
                    // Allies are units with the same Owner as the owner. The attacker itself never
                    // counts, so an owner standing next to the tile it attacks from does not flank
                    // itself.
                    if (unit != attacker && unit.Owner == Owner.Owner)
                    {
                        totalBonus += Bonus;
                    }
                }
            }

            if (Owner == attacker)
            {
                // Two allies with Bonus 0.1 give 0.2, so damage 50 yields +10 when attacking or
                // -10 when defending.
                return new DamagePart(DamagePartType.ProtectedFlanks, (int)(damage * totalBonus));
            }
            else if (Owner == defender)
            {
                return new DamagePart(DamagePartType.ProtectedFlanks, -(int)(damage * totalBonus));
            }
            return new DamagePart(DamagePartType.Other, 0);
        }
    }
}
