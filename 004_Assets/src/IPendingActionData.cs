/// <summary>
/// Wrapper exposing the ParsedPendingAction it refers to, as passed to GetResolveActionCommand.
/// </summary>
public interface IPendingActionData
{
	ParsedPendingAction Action { get; }
}
