/// <summary>
/// Counts of player-side and AI-side spawn points in one set.
/// </summary>
public class PVSESpawnPointSetData
{
    public int playerSpawnPointCount;
    public int aiSpawnPointCount;
}
