/// <summary>
/// Season bracket progress as two integers: reached and rewarded.
/// </summary>
public class ParsedSeasonBracket
{
    public int reached;
    public int rewarded;
}
