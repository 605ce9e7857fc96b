using UnityEngine;

// The chest a flipped-over battle reward opens from (played by the handler's animator).
public class BattleRewardOpenChest : MonoBehaviour
{
    /// <summary>
    /// Public so Unity serializes it and it can be assigned in the inspector.
    /// </summary>
    public GameObject InternalReward;
}
