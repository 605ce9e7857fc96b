/// <summary>
/// Links a shire to army and battle ids, a battle index defaulting to -1, and a challenge modifier.
/// </summary>
public class ParsedPlayableShireMetadata
{
	public string armyId = string.Empty;

	public string battleId = string.Empty;

	public int battleIndex = -1;

	public double originalChallengeModifier;
}
