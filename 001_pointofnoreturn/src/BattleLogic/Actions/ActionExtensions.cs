/*
 * Sorts actions for the AI players: offensive means a tile-object attack, ability or sequence
 * action, and a default attack is a plain attack or a sequence of exactly one move then one
 * attack.
 */
using HeroLinq;

using BattleLogic.Tiles;
using BattleLogic.Abilities;
using BattleLogic.Units;

namespace BattleLogic.Actions
{
	public static class ActionExtensions {
		public static bool IsOffensive(this PlayerAction action) {
			var isOffencive = action is TileObjectAction && (
				action is AttackAction ||
				action is AbilityAction ||
				action is SequenceAction);return isOffencive;
		}

		public static bool IsAbilityAction(this PlayerAction action) {
			// Offensive but not a default attack, so a sequence other than move-then-attack lands
			// here too.
			return action is TileObjectAction && action.IsOffensive() && !action.IsDefaultAttack();
		}

		public static bool IsDefaultAttack(this PlayerAction action) {
			if (action is TileObjectAction) {
				if (action is AttackAction) {
					return true;
				} else if (action is SequenceAction) {
					var a = (action as SequenceAction).Actions.ToArray ();
					return a.Length == 2 && a [0] is MoveAction && a [1] is AttackAction;
				}
				return false;
			}
			return false;
		}
	}
}
