/*
 * Builds battle parts: a board from its definition and config, a player by type, and a unit from
 * stats and view data bound to owner, state, board, config and dispatcher.
 */
using BattleExtension.Enumerations;
using BattleExtension.Configuration;
using BattleLogic;
using BattleLogic.Units;

namespace BattleExtension.Factories
{
public interface IBattleFactory
{
    Board GetBoard(IBoardDefinition board, IBattleConfig gameConfig, HeroBattleState state);
    BaseHeroPlayer GetPlayer(PlayerTypes type, IBattleDefinition battleDef);
    BaseUnit GetUnit(BaseHeroPlayer owner
                    ,HeroBattleState state
                    ,Board board
                    ,IUnitStats definition
                    ,IUnitViewDefinition viewDef
                    ,IBattleConfig gameConfig
                    ,GameStateEventDispatcher dispatcher);
}
}
