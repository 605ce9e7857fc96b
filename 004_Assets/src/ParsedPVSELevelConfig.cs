/// <summary>
/// One PVSE level: entry fee, assault duration and its array of battle configs.
/// </summary>
public class ParsedPVSELevelConfig
{
	public string id;
	public ParsedShopConfigCost entryFee;
	public int assaultDuration;
	public ParsedPVSELevelBattleConfig[] battles;
}
