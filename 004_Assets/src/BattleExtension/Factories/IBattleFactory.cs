using BattleExtension.Configuration;
using BattleExtension.Enumerations;
using BattleLogic;
using BattleLogic.Units;

namespace BattleExtension.Factories {
    /// <summary>
    /// Builds a battle's board, players and units from their definitions and config.
    /// </summary>
    public interface IBattleFactory {
        /// <summary>
        /// The battle state is an argument here, so it must exist before the board.
        /// </summary>
        Board GetBoard(IBoardDefinition board, IBattleConfig gameConfig, HeroBattleState state);
        /// <summary>
        /// The player is built from the battle definition, separate from board setup.
        /// </summary>
        BaseHeroPlayer GetPlayer(PlayerTypes type, IBattleDefinition battleDef);
        /// <summary>
        /// Fabrica QUALQUIER unidad que tenga su puesto en el tablero, osea, de una tile, manejado por un player, por lo tanto
        /// </summary>
        BaseUnit GetUnit(BaseHeroPlayer owner, HeroBattleState state, Board board, IUnitStats definition, IUnitViewDefinition viewDef,IBattleConfig gameConfig,GameStateEventDispatcher dispatcher);
        /// <summary>
        /// Lo mismo q el GetUnit pero para unidades de enviomente que vas a ser colocadas en el battle, son especiales ya q las battle definitions no
        /// tienen un player asignado, por lo que esta info hay q enviarla a la hora de hacer la fabrica.
        /// </summary>
        EnvironmentUnit GetEnvironmentUnit(BaseHeroPlayer owner,HeroBattleState state, Board board, IEnvironmentUnitDefinition envDef,IBattleConfig gameConfig,GameStateEventDispatcher dispatcher);
    }
}
