using System;
using BattleLogic.Abilities;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Actions
{
    /// <summary>
    /// An ability brings a new unit onto the board: the unit is made when the action is applied,
    /// given to the player and placed on the tile.
    /// </summary>
    public class SpawnUnitAction : YieldAction
    {
        /// <summary>
        /// A factory, so the unit is made on each Apply and not when the action is built.
        /// </summary>
        private readonly Func<BaseUnit> createUnit;

        public BaseHeroPlayer SpawningPlayer { get; private set; }
        public ITile Tile { get; private set; }
        public IEventAwareAbilty Ability { get; private set; }

        public SpawnUnitAction(BaseHeroPlayer player, Func<BaseUnit> createUnit, ITile tile, IEventAwareAbilty ability)
            : base(ability.Owner)
        {
            this.createUnit = createUnit;
            SpawningPlayer = player;
            Tile = tile;
            Ability = ability;
        }

        public override void Apply(HeroBattleState state)
        {
            var unit = createUnit();
            // The owner and the player's unit list are set before the unit is placed on the board.
            unit.Owner = SpawningPlayer;
            SpawningPlayer.Units.Add(unit);
            unit.AddToBoard(Tile, state.Board, new SpawnContext(Ability));
        }

        public override string ToString()
        {
            return string.Format("[SpawnUnitAction: Source={0}, Tile={1}]", Source, Tile);
        }
    }
}
