/// <summary>
/// Player and AI spawn point counts, same shape as PVSESpawnPointSetData.
/// </summary>
public class ParsedSpawnPointSet
{
	public int playerSpawnPointCount;
	public int aiSpawnPointCount;
}
