/*
 * Player kinds, numbered in declaration order from StupidAI at 0 to Environment at 10.
 */
namespace BattleExtension.Enumerations {
    public enum PlayerTypes {
        StupidAI,
        AggressiveAI,
        FastGreedyAI,
        AntiMagesAI,
        DamagePreventionAI,
        AntiRangedAI,
        MCTS,
        Human,
        Networked,
        Replay,
        Environment
    }
}
