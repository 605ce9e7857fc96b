/// <summary>
/// A resource's stock count, -1 by default.
/// </summary>
public class ParsedResource
{
	public int stock = -1;
}
