// The state of one upgrade of a regiment's upgrade set.
public enum UpgradeSetItemState
{
    /// <summary>
    /// One upgrade's progress, from locked through running to finished.
    /// </summary>
    Locked,
    Disabled,
    Open,
    Running,
    Finished
}
