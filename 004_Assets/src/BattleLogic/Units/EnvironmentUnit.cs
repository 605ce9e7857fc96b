using System;
using BattleLogic.Tiles;
using BattleLogic.Abilities;
using BattleLogic.Actions;

namespace BattleLogic.Units
{
    /// <summary>
    /// Environment unit without abilities
    /// </summary>
    public class EnvironmentUnit : SimpleRanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BattleLogic.Units.EnvironmentUnit"/> class.
        /// </summary>
        /// <param name="ally">Ally player.</param>
        /// <param name="owner">Unit owner.</param>
        /// <param name="tile">Unit tile.</param>
        /// <param name="board">Board.</param>
        /// <param name="movementRange">Movement range.</param>
        /// <param name="hp">HP.</param>
        /// <param name="attack">Attack.</param>
        /// <param name="range">Range.</param>
        /// <param name="eventDispatcher">Event dispatcher.</param>
        public EnvironmentUnit(BaseHeroPlayer ally, BaseHeroPlayer owner, ITile tile, Board board, int movementRange, int hp, int attack, int range, UnitClass klass = UnitClass.Guardian, GameStateEventDispatcher eventDispatcher = null) : base(owner, tile, board, movementRange, hp, attack, range, klass, eventDispatcher, MovementType.Walking)
        {
            // Ally is kept separate from the owner passed to the base constructor.
            Ally = ally;
            // This removes the AttackAbility that the SimpleRanged constructor added, so the unit
            // produces no ability actions.
            Abilities.Clear();
            // Only this constructor forbids relocation. The DamageSystem constructor leaves
            // CanBeRelocated as the base sets it.
            CanBeRelocated = false;
        }

        public EnvironmentUnit(BaseHeroPlayer ally, BaseHeroPlayer owner, ITile tile, Board board, int movementRange, DamageSystem damageSystem, int range, GameStateEventDispatcher eventDispatcher = null) : base(owner, tile, board, movementRange, damageSystem, range,  eventDispatcher)
        {
            Ally = ally;
            Abilities.Clear();
        }

        /// <summary>
        /// The ally.
        /// </summary>
        public BaseHeroPlayer Ally { get; set; }

        /// <summary>
        /// Returns description string
        /// </summary>
        public override string ToString()
        {
            return string.Format("[EnvironmentUnit: At={0}, HP={1}]", CurrentTile, DamageSystem.HP());
        }
    }
}
