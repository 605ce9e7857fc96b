/*
 * Holds the label a leaderboard row uses to show army score.
 */
using UnityEngine;

public class LeaderboardRankingArmyScore : MonoBehaviour {

	public LocalizedLabel ArmyScoreLabel;
}
