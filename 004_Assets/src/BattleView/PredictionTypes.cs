namespace BattleView
{
    // How a unit's damage prediction is shown: plain, decimating, from high ground, by fire, or only as a debuff or heal icon.
    public enum PredictionTypes
    {
        Normal,
        Decimate,
        Highground,
        Fire,
        FireDebuff,
        HealBuff
    }
}
