/*
 * Visitor with one Visit overload per battle action class, chosen by the argument's static type.
 */
namespace BattleExtension
{
	public interface IActionVisitor
	{
		void Visit(BattleLogic.Actions.SequenceAction action);
		void Visit(BattleLogic.Actions.AttackAction action);
		void Visit(BattleLogic.Actions.MoveAction action);
		void Visit(BattleLogic.Actions.YieldAction action);
	}
}
