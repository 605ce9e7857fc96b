/// <summary>
/// A province being unlocked (explored) until a server time.
/// </summary>
public class ProvinceQueue : IUpgradeQueueItem
{
	public string _Id { get; private set; }

	public int _AvailableAt { get; private set; }

	public void Load (string id, int availableAt)
	{
		_Id = id;
		_AvailableAt = availableAt;
	}

	public void LoadFromConfig (ParsedProvinceQueue parsedQueue)
	{
		Load (parsedQueue.id, parsedQueue.availableAt);
	}

	/// <summary>
	/// Finishes the unlock now (instant finish).
	/// </summary>
	public void Finish ()
	{
		// Moves the availability time to now, so the unlock counts as due at once.
		_AvailableAt = TimerController.ConvertToUnixTimestamp (HeroTime.UtcNow);
	}

	public int GetAvailableAt ()
	{
		return _AvailableAt;
	}
}
