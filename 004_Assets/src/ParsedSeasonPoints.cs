/// <summary>
/// Wraps the season point stock as a single integer.
/// </summary>
public class ParsedSeasonPoints
{
    public int stock;
}
