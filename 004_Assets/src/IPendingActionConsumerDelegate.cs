/*
 * Hooks for consuming pending actions: filter them, choose the next from an array, wrap it as
 * data, then build a resolving HeroMessage.
 */
using Hero.Network;

public interface IPendingActionConsumerDelegate
{
	bool ActionFilter(ParsedPendingAction action);

	ParsedPendingAction GetNextAction(ParsedPendingAction[] actions);

	IPendingActionData GetActionData(ParsedPendingAction action);

	HeroMessage GetResolveActionCommand(IPendingActionData actionStruct);
}
