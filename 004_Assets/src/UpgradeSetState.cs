// The state of a regiment's upgrade set: locked until the regiment reaches its level, open, or finished (claimed).
public enum UpgradeSetState
{
    /// <summary>
    /// This is the state of the set as a whole. Each upgrade has an UpgradeSetItemState.
    /// </summary>
    Locked,
    Open,
    Finished
}
