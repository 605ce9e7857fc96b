/*
 * Composite action that applies a fixed array of tile-object actions in order against one battle
 * state. Its factories pair a move with the attack or ability that follows it, and ToString joins
 * the parts' own strings.
 */
using BattleLogic.Units;
using HeroLinq;
using System;
using System.Collections.Generic;

namespace BattleLogic.Actions
{
    [Serializable]
    public class SequenceAction : TileObjectAction
    {
        /// <summary>
        /// The source is taken from the first element, so an empty array throws
        /// IndexOutOfRangeException here.
        /// </summary>
        public SequenceAction(TileObjectAction[] actions) : base(actions [0].Source)
        {
            Actions = actions;
        }
        
        public SequenceAction(IEnumerable<TileObjectAction> actions, TileObject source) : base(source)
        {
            Actions = actions.ToArray();
        }
        
        public TileObjectAction[] Actions { get; private set; }
        
        public static TileObjectAction MoveAndAttack(MoveAction move, AttackAction attack)
        {
            var actions = new TileObjectAction[] { move, attack };
            
            return new SequenceAction(actions);
        }
        
        public static TileObjectAction MoveAndAbility(MoveAction move, TileObjectAction ability)
        {
            var actions = new TileObjectAction[] { move, ability };
            
            return new SequenceAction(actions);
        }
        
        public override void Apply(HeroBattleState state)
        {
            // Actions run in array order, so a move placed first changes the state before the
            // following action applies.
            foreach (var action in Actions)
            {
                action.Apply(state);
            }
        }

        public override string ToString()
        {
            var array = Actions.ToArray();
            var possibilities = "Empty Sequence";
            
            if (array.Length > 0)
            {
                // Aggregate without a seed needs at least one element, hence the length check; two
                // actions A and B give "A, B".
                possibilities = array.Select(x => x.ToString()).Aggregate((x, y) => x + ", " + y);
            }
            
            return string.Format("[SequenceAction: Actions={0}]", possibilities);
        }
    }
}
