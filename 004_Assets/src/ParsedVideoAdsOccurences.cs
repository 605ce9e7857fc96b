/// <summary>
/// Holds an integer array of video ad occurrences.
/// </summary>
public class ParsedVideoAdsOccurences
{
    public int[] occurences;
}
