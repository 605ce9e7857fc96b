/*
 * Mutable data holder for a regiment's meta-game progress and display values.
 * MetaGameUnitCollection fills it in LoadUnits, and none of its auto-properties validate their
 * input.
 */
namespace BattleView
{
    public class MetaGameUnitContext : IMetaGameUnitContext
    {
        public int XP { get; set; }
        public int CurrentLevelMaxXP { get; set; }
        public int Level { get; set; }
        public bool IsRecovering { get; set; }
        public bool HasNextRank { get; set; }
        public int StarLevel { get; set; }
        public int SortId { get; set; }
        public string FactionIcon { get; set; }
        public int FullStackSize { get; set; }
        public double RegimentScore {get;set;}
        public bool OnExpedition {get;set;}
         public string I18nTitle {get; set;}
    }
}
