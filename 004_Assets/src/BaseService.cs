/// <summary>
/// Base for services, exposing the shared ScreenServices singleton as Service.
/// </summary>
public class BaseService
{
	public BaseService()
	{
	}
	
	public ScreenServices	Service
	{
		get
		{
			return ScreenServices.Instance;
		}
	}
}
