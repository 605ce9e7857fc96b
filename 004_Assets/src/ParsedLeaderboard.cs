/// <summary>
/// Leaderboard wrapper whose single field is the global season map.
/// </summary>
public class ParsedLeaderboard
{
	public ParsedGlobalLeaderboard global;
}
