// Where the battle runner view is: placing units, playing, or over.
public enum BattleStage
{
    /// <summary>
    /// First member, so it is the enum's zero value and what an unset BattleStage field holds.
    /// </summary>
    Setup,
    Active,
    Finished
}
