/*
 * Generic effect that returns a changed Target from a given Target.
 */
namespace BattleLogic.Effects {
    interface Effect<Target> {
        Target Affect(Target target);
    }
}
