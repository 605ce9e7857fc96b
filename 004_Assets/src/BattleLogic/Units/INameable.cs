/*
 * Unit with a readable and writable Name.
 */
namespace BattleLogic.Units {
    public interface INameable {
        string Name { get; set; }
    }
}
