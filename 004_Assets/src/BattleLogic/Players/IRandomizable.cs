/*
 * Anything whose random choices can be reseeded with SetSeed.
 */
namespace BattleLogic.Players {
    public interface IRandomizable {
        void SetSeed(int seed);
    }
}
