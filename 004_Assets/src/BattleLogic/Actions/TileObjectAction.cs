/*
 * Base for actions performed by a tile object, whose owner is the acting player. Setting Player
 * throws because it is always taken from Source.Owner. CopyFrom rebinds a cloned action to another
 * battle by tile position.
 */
using System;
using System.Reflection;
using BattleLogic.Units;

namespace BattleLogic.Actions
{
    public abstract class TileObjectAction : PlayerAction
    {
        public TileObject Source { get; private set; }

        public override BaseHeroPlayer Player { get { return Source.Owner; } 
            set { throw new NotSupportedException("Owner is deduced from TileObject Source"); } }

        public TileObjectAction(TileObject source)
        {
            this.Source = source;
        }

        // The same action in another state of the battle (a clone of this one): its units (and a sequence's steps' units) are those on the same tiles there.
        public PlayerAction CopyFrom(HeroBattleState battle)
        {
            var copy = (TileObjectAction)MemberwiseClone();
            // Walks the runtime type up to, but not including, PlayerAction; DeclaredOnly with
            // NonPublic picks up each class's private fields once, including the backing field of
            // Source.
            for (var type = GetType(); type != typeof(PlayerAction); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var tileObject = field.GetValue(this) as TileObject;
                    if (tileObject != null)
                    {
                        // If the same tile is empty in the other battle, the copy gets null here.
                        field.SetValue(copy, tileObject.CurrentTile.GetContent(battle.Board));
                    }
                    var actions = field.GetValue(this) as TileObjectAction[];
                    if (actions != null)
                    {
                        // Nested step arrays are copied element by element, so each step is
                        // rebound too.
                        field.SetValue(copy, Array.ConvertAll(actions, action => (TileObjectAction)action.CopyFrom(battle)));
                    }
                }
            }
            return copy;
        }

        public override void FinishTurn()
        {
            if (Source != null)
            {
                Source.FinishTurn();
            }
        }

    }
}
