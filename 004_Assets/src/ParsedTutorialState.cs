/// <summary>
/// Tutorial progress: finish time and last step, empty by default.
/// </summary>
public class ParsedTutorialState
{
	public int finishedAt;
	public string lastStep = string.Empty;
}
