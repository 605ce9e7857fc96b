/*
 * A unit with a range stat that lists every action open to it: abilities cast from its current
 * tile, abilities cast after each reachable move, the moves themselves and a yield. Abilities live
 * in the list kept by BaseUnit, which the main constructor seeds with an AttackAbility.
 */
using System.Collections.Generic;
using BattleLogic.Abilities;
using BattleLogic.Actions;
using BattleLogic.Tiles;
using System;
using HeroLinq;

namespace BattleLogic.Units
{
    /// <summary>
    /// Simple range unit
    /// </summary>
    public class SimpleRanged :BaseUnit
    {
        /// <summary>
        /// Initializes a new ranged unit.
        /// </summary>
        /// <param name="owner">Unit owner</param>
        /// <param name="tile">Unit tile</param>
        /// <param name="board">Board</param>
        /// <param name="movementRange">Movement range</param>
        /// <param name="hp">HP.</param>
        /// <param name="attack">Attack.</param>
        /// <param name="range">Range.</param>
        /// <param name="klass">Class.</param>
        /// <param name="eventDispatcher">Event dispatcher.</param>
        /// <param name="movementType">Movement type.</param>
        public SimpleRanged(BaseHeroPlayer owner, ITile tile, Board board, int movementRange, int hp, int attack, int range, UnitClass klass = UnitClass.Guardian, GameStateEventDispatcher eventDispatcher = null, MovementType movementType = MovementType.Walking) : base (owner, tile, board, movementRange, hp, attack, new List<IActiveAbility>(),  eventDispatcher)
        {
            // Only this constructor adds the attack ability and sets the class; the DamageSystem
            // constructor leaves both as BaseUnit set them.
            Abilities.Add (new AttackAbility (this));
            Range = range;
            DamageSystem.Class = klass;
            // Any other movement type leaves MovementStrategy and MovementType as BaseUnit set
            // them.
            if (movementType == MovementType.Flying) {
                MovementStrategy = new MovementBFSFlyingIgnoringCurrentTile (this);
                MovementType = MovementType.Flying;
            }
        }

        public SimpleRanged(BaseHeroPlayer owner, ITile tile, Board board, int movementRange, DamageSystem damageSystem, int range,  GameStateEventDispatcher eventDispatcher = null) : base (owner, tile, board, movementRange, damageSystem,  eventDispatcher)
        {
            Range = range;
        }

        /// <summary>
        /// Form without an owner: passes a null owner, the Guardian class and walking movement.
        /// </summary>
        public SimpleRanged(ITile tile, Board board, int movementRange, int hp, int attack, int range, GameStateEventDispatcher eventDispatcher = null) : this(null, tile, board, movementRange, hp, attack, range, UnitClass.Guardian, eventDispatcher, MovementType.Walking)
        {
        }
            
        /// <summary>
        /// The getter reads UnitStats while the setter writes BaseStats.
        /// </summary>
        public int Range {
            get { return UnitStats.Range; }
            protected set
            {
                BaseStats.Range = value;
            }
        }

        /// <summary>
        /// Range 1 counts as short; 2 or more counts as long ranged.
        /// </summary>
        public bool IsLongRanged()
        {
            return Range > 1;
        }
            
        public void AddRangeBonus(int addedRange)
        {
        }

        public IEnumerable<TileObjectAction> AbilityActions(IEnumerable<MoveAction> moves, Board board)
        {
            // Casts from the current tile come first, then, for each move, every ability castable
            // at its destination, joined to the move by SequenceAction.MoveAndAbility.
            return AbilityActionsFrom(CurrentTile, board).OfType<TileObjectAction>()
                .Concat(moves.SelectMany(move => {
                ITile tile = move.To;
                return AbilityActionsFrom(tile, board)
                    .Select(ability => SequenceAction.MoveAndAbility(move, ability))
                    .OfType<TileObjectAction>();

            }));
        }

        public bool HasMagicalAttack()
        {
            var mAbility = Abilities.FirstOrDefault(ability => ability is MagicalAttackAbility);
            return mAbility != null;
        }

        /// <summary>
        /// Enumerates over unit's abilities and checks which of them can be casted at specific tile.
        /// </summary>
        /// <param name="tile">Tile to check for</param>
        public IEnumerable<TileObjectAction> AbilityActionsFrom(ITile tile, Board board)
        {
            // Joins the CastsFrom results of all abilities into one sequence for the given tile.
            return Abilities.SelectMany(ability => ability.CastsFrom(tile,board));
        }

        /// <summary>
        /// Attack actions.
        /// </summary>
        public IEnumerable<TileObjectAction> AttackActions(Board board)
        {
            // Computes Moves afresh and keeps only default attacks, both from the current tile and
            // after each move.
            return AbilityActions(Moves(board),board).Where(action => action.IsDefaultAttack());
        }

        /// <summary>
        /// Returns all actions available for unit on the board.
        /// </summary>
        /// <returns><see cref="TileObjectAction"/> list</returns>
        /// <param name="board">Board</param>
        public override IEnumerable<TileObjectAction> Actions(Board board)
        {
            // Turned into an array so Moves is computed once and the same moves serve both the
            // ability casts and the final list.
            var moves = Moves(board).ToArray();
            var simpleRangedAbilities = AbilityActions(moves, board);
            var yieldActions = Enumerable.Repeat<TileObjectAction>(new YieldAction(this), 1);

            // Ability actions first, then plain moves, then a single YieldAction.
            return simpleRangedAbilities.Concat(moves).Concat(yieldActions);
        }

        /// <summary>
        /// Returns description string
        /// </summary>
        public override string ToString()
        {
            return string.Format("[Ranged: At={0}, HP={1}]", CurrentTile, DamageSystem.HP());
        }
    }
}
