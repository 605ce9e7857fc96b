using UnityEngine;

// The crack effect on a battle reward; the reward widget removes it to hide the cracks.
public class BattleRewardActivateCrack : MonoBehaviour
{
}
