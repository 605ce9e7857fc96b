/*
 * Turns a tile into a zone held by the caster's side: Affect wraps the target in
 * BattlefieldControlTile, whose Hinders blocks any object whose owner is not the caster's owner,
 * on top of anything the wrapped tile already blocks.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Effects
{
    public class BattleFieldControlEffect : TerrainEffect
    {
        public BattleFieldControlEffect(MovableUnit caster)
        {
            Caster = caster;
        }

        public MovableUnit Caster { get; private set; }

        public override ITile Affect(ITile target)
        {
            return new BattlefieldControlTile(target, Caster);
        }
    }

    internal class BattlefieldControlTile : TileDecorator
    {
        public BattlefieldControlTile(ITile target, MovableUnit caster) : base(target, 0)
        {
            Caster = caster;
        }

        public BattlefieldControlTile(ITile target) : this(target, null)
        {
        }

        public MovableUnit Caster
        {
            get;
            set;
        }

        public override bool Hinders(TileObject unit)
        {
            return base.Hinders(unit) || IsHinderedBy(unit);
        }

        private bool IsHinderedBy(TileObject unit)
        {
            // Owners are compared by reference, and Caster must be set before this runs, because
            // the one-argument constructor leaves it null.
            return !ReferenceEquals(unit.Owner, Caster.Owner);
        }
    }
}
