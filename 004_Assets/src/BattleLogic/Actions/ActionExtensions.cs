/*
 * Extension predicates that sort player actions by concrete type. Any SequenceAction counts as
 * offensive, so IsAbilityAction is true for every sequence except exactly a move followed by an
 * attack.
 */
using HeroLinq;
using BattleLogic.Abilities;

namespace BattleLogic.Actions
{
    public static class ActionExtensions
    {
        public static bool IsOffensive(this PlayerAction action)
        {
            return action is AttackAction || action is AbilityAction || action is SequenceAction;
        }

        public static bool IsAbilityAction(this PlayerAction action)
        {
            return action.IsOffensive()  && !action.IsDefaultAttack();
        }

        public static bool IsDefaultAttack(this PlayerAction action)
        {
            if(action is AttackAction) return true;
            if (action is SequenceAction)
            {
                var subactions = (action as SequenceAction).Actions;
                return subactions.Length == 2 && subactions[0] is MoveAction && subactions[1] is AttackAction;
            }
            return false;
        }

        public static bool IsMoveToItem(this PlayerAction action)
        {
            // All is true for a sequence with no MoveAction, so such a sequence also counts as a
            // move to an item.
            return action is SequenceAction && (action as SequenceAction).Actions.OfType<MoveAction>().All(i => i.To.Item != null);
        }

    }
}
