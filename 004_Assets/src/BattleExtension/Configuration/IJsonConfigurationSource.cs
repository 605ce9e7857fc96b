namespace BattleExtension.Configuration
{
    /// <summary>
    /// Where a battle's configuration comes from, each part as a json string.
    /// </summary>
    public interface IJsonConfigurationSource
    {
        string GetMap();
        string GetShires();
        string GetSpawnData();
        /// <summary>
        /// BoardJsonParser treats a null or empty result here as a board with no items.
        /// </summary>
        string GetItemData();
        string GetTileType();
        string GetScalarTables();
        string GetEffects();
        string GetUnitTemplates();
        string GetRegiments();
        string GetArmies();
        string GetBattleConfig();
    }
}
