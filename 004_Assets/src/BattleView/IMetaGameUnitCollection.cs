/*
 * Looks up a regiment's meta game context by id, separately for player and enemy.
 */
namespace BattleView
{
    public interface IMetaGameUnitCollection
    {
        IMetaGameUnitContext GetMetaGameUnitContextForPlayer(string regimentId);
        IMetaGameUnitContext GetMetaGameUnitContextForEnemy(string regimentId);
    }
}
