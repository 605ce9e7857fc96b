namespace BattleLogic
{
    //HERE ALL STATS WHICH ARE TO BE DISPLAYED/USED IN CALCULATIONS IN THE DAMAGE HAVE TO GO.
    public interface IStats
    {
        /// <summary>
        /// RegimentScoreCalculator reads only the non-Flat members and ignores DecimateBonus.
        /// </summary>
        int HP { get; }
        int HPFlat { get; }
        int DamageMin { get; }
        int DamageMax { get; }
        int DamageMinFlat { get; }
        int DamageMaxFlat { get; }
        int Defense { get; }
        int Resist { get; }
        double DecimateBonus { get; }
        double Attack { get; }
        int CriticalHitBonusDamage { get; }
        double CriticalHitChance { get; }
    }
}
