/*
 * Unit whose actions come from its abilities, each of which lists the casts it can make from a
 * tile. Casts are gathered from the current tile and from every move destination, and the latter
 * are wrapped as move-then-ability sequences. Actions returns ability casts, then plain moves,
 * then one yield. The hp/attack constructors add an AttackAbility and set the damage class; the
 * DamageSystem constructor does neither.
 */
using BattleLogic.Abilities;
using BattleLogic.Actions;
using BattleLogic.Tiles;
using HeroLinq;
using System;
using System.Collections.Generic;

namespace BattleLogic.Units
{
    [Serializable]
    public class SimpleRanged : BaseUnit
    {
        public SimpleRanged(BaseHeroPlayer owner, ITile tile, Board board, int movementRange, int hp, int attack, int range, UnitClass klass = UnitClass.Guardian, GameStateEventDispatcher eventDispatcher = null)
            : base(owner, tile, board, movementRange, hp, attack, new List<IAbility>(), eventDispatcher)
        {
            // Abilities is the list passed to the base constructor, so the attack ability is added
            // to that list.
            Abilities.Add(new AttackAbility(this));
            
            Range = range;

            // The class is set on the DamageSystem that the base constructor created.
            DamageSystem.Class = klass;
        }

        public SimpleRanged(BaseHeroPlayer owner, ITile tile, Board board, int movementRange, DamageSystem damageSystem, int range, GameStateEventDispatcher eventDispatcher = null)
            : base(owner, tile, board, movementRange, damageSystem, eventDispatcher)
        {
            Range = range;
        }

        public SimpleRanged(ITile tile, Board board, int movementRange, int hp, int attack, int range, GameStateEventDispatcher eventDispatcher = null)
            : this(null, tile, board, movementRange, hp, attack, range, UnitClass.Guardian, eventDispatcher)
        {
        }
        
        public int Range { get; private set; }
        
        /// <summary>
        /// Range 1 counts as melee; anything above counts as long ranged.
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
            // Casts from the current tile come first. Then, for each move, the casts from its
            // destination are paired with that move. Two moves with one cast each, plus one cast
            // in place, give three actions.
            return AbilityActionsFrom(CurrentTile, board).OfType<TileObjectAction>().Concat(moves.SelectMany(move => 
                AbilityActionsFrom(move.To, board)
                    .Select(ability => SequenceAction.MoveAndAbility(move, ability))
                    .OfType<TileObjectAction>()
                )
            );
        }

        public bool HasMagicalAttack()
        {
            return Abilities.FirstOrDefault(ability => ability is MagicalAttackAbility) != null;
        }
        
        public IEnumerable<TileObjectAction> AbilityActionsFrom(ITile tile, Board board)
        {
            return Abilities.SelectMany(ability => ability.CastsFrom(tile, board));
        }
        
        public IEnumerable<TileObjectAction> AttackActions(Board board)
        {
            // Keeps only default attacks, both those made in place and those made after a move.
            return AbilityActions(Moves(board), board).Where(action => action.IsDefaultAttack());
        }
        
        public override IEnumerable<TileObjectAction> Actions(Board board)
        {
            // Moves are collected once and reused both for pairing with abilities and as plain
            // move actions.
            var moves = Moves(board).ToArray();
            IEnumerable<TileObjectAction> abilities = AbilityActions(moves, board);
            // Exactly one yield is appended, so the list always holds at least one action.
            IEnumerable<TileObjectAction> moveAndYield = Enumerable.Repeat<TileObjectAction>(new YieldAction(this), 1);
            
            return abilities.Concat(moves).Concat(moveAndYield);
        }

        public override string ToString()
        {
            return string.Format("[Ranged: At={0}, HP={1}]", CurrentTile, DamageSystem.HP());
        }
    }
}
