// What forging an item to its next level takes: the resource, how much of it, and how long.
public class ItemFusionInformation
{
	public ItemFusionInformation(string resourceTypeNeeded, int goldNeeded, int timeNeeded)
	{
		_ResourceTypeNeeded = resourceTypeNeeded;
		_GoldNeeded = goldNeeded;
		_TimeNeeded = timeNeeded;
	}

	public string _ResourceTypeNeeded { get; private set; }

	/// <summary>
	/// The amount of the resource named by _ResourceTypeNeeded, despite this name.
	/// </summary>
	public int _GoldNeeded { get; private set; }

	public int _TimeNeeded { get; private set; }
}
