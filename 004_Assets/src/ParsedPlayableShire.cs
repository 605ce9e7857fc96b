/// <summary>
/// Playable shire with its mission, a reachable flag defaulting to true, unlock rewards defaulting
/// to an empty array, and current/total progress.
/// </summary>
public class ParsedPlayableShire
{
	public class Progress
	{
		public int current;

		public int total;
	}

	public string id;

	public ParsedMissionConfig mission;

	public bool reachable = true;

	public ParsedReward[] shireUnlockRewards = new ParsedReward[0];

	public Progress progress;
}
