/// <summary>
/// Reward entry with name, type, category and an amount defaulting to 1.
/// </summary>
public class ParsedReward
{
	public string name;
	public string type;
	public string category;
	public int amount = 1;
}
