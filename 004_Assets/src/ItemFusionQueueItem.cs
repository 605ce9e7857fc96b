/// <summary>
/// An item being forged to its next level, from when it started until a server time (unix seconds).
/// </summary>
public class ItemFusionQueueItem : IUpgradeQueueItem
{
    public ItemFusionQueueItem(string statefulItemId, int level, int createdAt, int availableAt)
    {
        _StatefulItemID = statefulItemId;
        _Level = level;
        _CreatedAt = createdAt;
        _AvailableAt = availableAt;
    }

    public string _StatefulItemID { get; private set; }

    /// <summary>The level the item reaches when the forging is done.</summary>
    public int _Level { get; private set; }

    /// <summary>
    /// Server time in unix seconds when forging began.
    /// </summary>
    public int _CreatedAt { get; private set; }

    /// <summary>
    /// Server time in unix seconds when forging ends. GetAvailableAt returns it for
    /// IUpgradeQueueItem.
    /// </summary>
    public int _AvailableAt { get; private set; }

    public int GetAvailableAt()
    {
        return _AvailableAt;
    }
}
