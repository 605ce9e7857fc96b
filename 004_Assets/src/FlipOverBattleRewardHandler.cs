/*
 * Holds scene references to a reward pivot, an Animator and a BattleRewardOpenChest.
 */
using UnityEngine;

public class FlipOverBattleRewardHandler : MonoBehaviour
{
    public GameObject RewardPivot;
    public Animator Animator;
    public BattleRewardOpenChest OpenChest;
}
