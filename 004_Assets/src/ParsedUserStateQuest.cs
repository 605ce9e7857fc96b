/*
 * Holds a quest's state and current challenge, both defaulting to empty strings.
 */
using UnityEngine;

public class ParsedUserStateQuest {
    public ParsedUserStateQuest() { }

    public string _State = string.Empty;
    public string _CurrentChallenge = string.Empty;
}
