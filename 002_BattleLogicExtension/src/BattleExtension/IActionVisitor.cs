/*
 * A visitor over the four battle action kinds, with one Visit overload each for sequence, attack,
 * move and yield.
 */
using BattleLogic.Actions;

namespace BattleExtension
{
    public interface IActionVisitor
    {
        void Visit(SequenceAction action);

        void Visit(AttackAction action);

        void Visit(MoveAction action);

        void Visit(YieldAction action);

    } // IActionVisitor interface
} // BattleExtension namespace
