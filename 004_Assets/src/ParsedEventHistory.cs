/*
 * History entries: creation time, type string and details naming a shire id and mission type.
 */
using System;

public class ParsedEventHistory
{
    public Int32 createdAt;
    public string historyType = String.Empty;
    public ParsedEventHistoryDetails details;
}

public class ParsedEventHistoryDetails
{
    public string shireId = String.Empty;
    public string missionType = String.Empty;
}
