/*
 * Pending action with a type, an untyped detail map, a uuid and its current state.
 */
using System.Collections.Generic;

public class ParsedPendingAction
{
	public string actionType;
	public Dictionary<string, object> details;
	public string uuid;
	public PendingActionState state;
}
