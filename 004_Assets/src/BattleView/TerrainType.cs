namespace BattleView
{
    // The terrains that the HUD describes, by their id in the tile types configuration (numbered as TileTypes):
    // the id names their localized title and description.
    public enum TerrainType
    {
        Village = 1,
        Swamp = 2,
        Forest = 3,
        /// <summary>
        /// Values must equal the tile type ids; 4 has no entry here.
        /// </summary>
        Tower = 5
    }
}
