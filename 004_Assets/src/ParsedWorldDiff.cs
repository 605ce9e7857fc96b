/// <summary>
/// World change set: PVSE mode plus shire and next-province arrays, null by default.
/// </summary>
public class ParsedWorldDiff
{
	public ParsedPVSEBattleMode pvseBattleMode;

	public ParsedPlayableShire[] shires = null;

	public string[] nextProvinces = null;
}
