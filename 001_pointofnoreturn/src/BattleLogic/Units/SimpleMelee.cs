/*
 * Melee unit built as a SimpleRanged with range fixed at 1 and class Guardian. Besides that, it
 * differs only in its ToString label.
 */
namespace BattleLogic.Units
{
    using System;
    using BattleLogic.Abilities;
    using BattleLogic.Actions;
    using BattleLogic.Tiles;

    [Serializable]
    public class SimpleMelee : SimpleRanged
    {
        public SimpleMelee(BaseHeroPlayer owner, ITile tile, Board board, int movementRange, int hp, int attack, GameStateEventDispatcher eventDispatcher = null)
            : base(owner, tile, board, movementRange, hp, attack, 1, UnitClass.Guardian, eventDispatcher)
        {
        }

        public SimpleMelee(ITile tile, Board board, int movementRange, int hp, int attack, GameStateEventDispatcher eventDispatcher = null)
            : this(null, tile, board, movementRange, hp, attack, eventDispatcher)
        {
        }
        
        public override string ToString()
        {
            // BaseUnit's constructor passes this to NameGenerator, so generated names begin with
            // this text. CurrentTile and DamageSystem are already set when that happens.
            return string.Format("[Melee: At={0}, HP={1}]", CurrentTile, DamageSystem.HP());
        }
    }
}
