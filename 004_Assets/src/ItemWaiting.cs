/// <summary>
/// Holds one item's wait: its ItemWaitingType, the int value it becomes available at, and a flag
/// for whether a wait is active; StatefulItem sets and clears all three together.
/// </summary>
public class ItemWaiting : IWaiting
{
    public ItemWaiting()
    {
    }
	
	public ItemWaitingType _Type 
	{
		get 
		{
			return _type;
		}
		set 
		{
			_type = value;
		}
	}
	
	public int _AvailableAt 
	{
		get
		{
			return _availableAt;
		}
		set
		{
			_availableAt = value;
		}
	}
	
	public bool _IsWaiting 
	{
		get 
		{
			return _isWaiting;
		}
		set 
		{
			_isWaiting = value;
		}
	}
	
	private ItemWaitingType _type;
	private int _availableAt;
	private bool _isWaiting;
}
