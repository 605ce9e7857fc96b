/*
 * Value pair of a board and a player, copied on assignment as a struct.
 */
using BattleLogic;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Units {
    public struct TileObjectContext {
        public Board board;
        public BaseHeroPlayer player;
    }
}
