/*
 * Labels for the parts a damage result is split into. Base is 0, and the others tag the bonuses
 * and reductions from criticals, height, swamp, abilities and the like. IStats.IgnoreBonuses lists
 * values of this type.
 */
namespace BattleLogic {
    public enum DamagePartType {
        Base,
        Critical,
        Decimate,
        Absorbed,
        Height,
        SwampDamage,
        Capped,
        Evasion,
        ProtectedFlanks,
        Rush,
        Lightning,
        Lock,
        MasterOfPlains,
        BloodFrenzy,
        ThickSkin,
        DeviousStep,
        MagicalAura,
        Weakness,
        Other
    }
}
