namespace BattleLogic.Tiles {
    /// <summary>
    /// What an ability can be aimed at: a tile or an object on a tile.
    /// </summary>
    public interface ITargetable {
    }
}
