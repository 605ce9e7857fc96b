/// <summary>
/// Promotion record with underscore-prefixed string fields plus applied and bonus upgrade id
/// arrays.
/// </summary>
public class ParsedRegimentPromotion
{
	public string _Id = string.Empty;

	public string _FormationSize = string.Empty;

	public string _FormationFrom = string.Empty;

	public string[] _AppliedUpgrades;

	public string[] _PromotionBonusUpgrades;
}
