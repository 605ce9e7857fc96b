/// <summary>
/// Collection tags and the instant-finish cost curve id for regiment upgrades.
/// </summary>
public class ParsedRegimentUpgradeConfig
{
	public string[] collectionTags;

	public string instantFinishCostCurveId = string.Empty;
}
