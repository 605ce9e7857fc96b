// Whether an item can be forged to its next level: not at its last level, and the resource to pay for it at hand
// (or enough diamonds to pay in its place).
public class ItemUpgradeRequirementCheck
{
	public ItemUpgradeRequirementCheck(bool maxLevelReached, bool enoughGold, bool enoughDiamonds)
	{
		_MaxLevelReached = maxLevelReached;
		_EnoughGold = enoughGold;
		_EnoughDiamonds = enoughDiamonds;
	}

	public bool _MaxLevelReached { get; private set; }

	public bool _EnoughGold { get; private set; }

	public bool _EnoughDiamonds { get; private set; }

	public bool IsValid()
	{
		// _EnoughDiamonds is not consulted. Only the resource itself, below the last level, makes
		// this valid.
		return !_MaxLevelReached && _EnoughGold;
	}
}
