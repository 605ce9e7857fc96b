/// <summary>
/// What an item is waiting for; Forging marks a queued upgrade.
/// </summary>
public enum ItemWaitingType
{
	None,
	Forging
}
