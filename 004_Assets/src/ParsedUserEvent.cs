/// <summary>
/// Event with id, type and integer validFrom and validUntil bounds.
/// </summary>
public class ParsedUserEvent
{
    public string eventId;
    public string eventType;
    public int validFrom;
    public int validUntil;
}
