/// <summary>
/// Something the player waits for: whether the wait is on and when it is over.
/// </summary>
public interface IWaiting
{
	/// <summary>
	/// When the wait is over; _IsWaiting tells whether one is on.
	/// </summary>
	int _AvailableAt { get; set; }

	bool _IsWaiting { get; set; }
}
