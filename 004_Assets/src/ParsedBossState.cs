/// <summary>
/// Three integers tracking a boss: last victory, next spawn and win count.
/// </summary>
public class ParsedBossState
{
	public int lastVictoryAt;
	public int nextSpawn;
	public int wins;
}
