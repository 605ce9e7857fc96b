/*
 * Ranged unit set up for melee: both constructors forward to SimpleRanged with 1, the Guardian
 * class and walking movement, and the second leaves the owner null.
 */
using System;
using BattleLogic.Tiles;

namespace BattleLogic.Units
{
    public class SimpleMelee : SimpleRanged
    {
        public SimpleMelee(BaseHeroPlayer owner, ITile tile, Board board, int movementRange, int hp, int attack, GameStateEventDispatcher eventDispatcher = null)
            : base(owner, tile, board, movementRange, hp, attack, 1, UnitClass.Guardian, eventDispatcher, MovementType.Walking)
        {
        }

        public SimpleMelee(ITile tile, Board board, int movementRange, int hp, int attack, GameStateEventDispatcher eventDispatcher = null) : this(null, tile, board, movementRange, hp, attack, eventDispatcher)
        {
        }
            
        public override string ToString()
        {
            // HP is read from the damage system, so it shows damage taken.
            return String.Format("[Melee: At={0}, HP={1}]", this.CurrentTile, DamageSystem.HP());
        }
    }
}
