/// <summary>
/// Player profile: name, level, rank, highest rank and pvpp values, numbers defaulting to -1.
/// </summary>
public class ParsedPlayerState
{
	public string name;
	public int lvl = -1;
	public string rank;
	public string highestRank;
	public int pvpp = -1;
	public int highestPvpp = -1;
}
