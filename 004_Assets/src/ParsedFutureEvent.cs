/*
 * Scheduled event: creation and spawn times, event type and a battle type in details.
 */
using System;

public class ParsedFutureEvent
{
    public int createdAt;
    public int spawnAt;
    public Details details;

    public string eventType = String.Empty;

    public class Details
    {
        public String battleType = String.Empty;
    }
}
