/// <summary>
/// This class built in the purpose of unify the waiting functionality
/// for everything that you need to wait in the game
/// </summary>
public class RegimentWaiting : IWaiting
{
    public RegimentWaiting()
    {
        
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
	
	/// <summary>
	/// Set independently of _AvailableAt; nothing here keeps the two consistent.
	/// </summary>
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

    private int _availableAt;
    private bool _isWaiting;
}
