/// <summary>
/// Ranking entry: ranking points, rank, estimated bracket label and player name.
/// </summary>
public class ParsedRankingDetails
{
	public int rankingPoints;

	public int rank;

	public string estimatedRankBracket;

	public string playerName;
}
