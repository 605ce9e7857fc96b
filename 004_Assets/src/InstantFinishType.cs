/// <summary>
/// Names the kinds of instant finish, one for each thing that can be finished, plus Default.
/// </summary>
public enum InstantFinishType
{
	ProvinceUnlock,
	RegimentUpgrade,
	ItemUpgrade,
	RegimentRecovery,
	Default
}
