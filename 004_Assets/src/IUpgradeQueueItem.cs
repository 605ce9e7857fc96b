/// <summary>
/// Something that waits in an <see cref="UpgradeQueue{T}"/> until a server time (unix seconds).
/// </summary>
public interface IUpgradeQueueItem
{
	/// <summary>
	/// The unix second from which the item counts as done.
	/// </summary>
	int GetAvailableAt ();
}
