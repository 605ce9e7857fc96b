/// <summary>
/// Performance condition: an integer operator code plus turn and loss limits that both default to
/// -1.
/// </summary>
public class ParsedPerformanceDescription
{
	public int conditionOperator;

	public int turnLimit = -1;

	public int lossLimit = -1;
}
