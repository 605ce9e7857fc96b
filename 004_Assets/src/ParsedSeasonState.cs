/// <summary>
/// One season's points, bracket, rank defaulting to -1, and an integer state code.
/// </summary>
public class ParsedSeasonState
{
    public ParsedSeasonPoints points;
    public ParsedSeasonBracket bracket;
    public int rank = -1;
    public int state;
}
