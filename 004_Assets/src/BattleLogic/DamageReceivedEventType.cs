/*
 * Kinds of damage-received events, numbered 0 to 2.
 */
namespace BattleLogic {
    public enum DamageReceivedEventType {
        RainOfFire,
        Corrupt,
        TaintingPresence
    }
}
