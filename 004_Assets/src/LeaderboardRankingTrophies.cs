/*
 * Holds the single label used for trophies, monthly points or bracket text.
 */
using UnityEngine;

public class LeaderboardRankingTrophies : MonoBehaviour {

    public LocalizedLabel TrophiesLabel;
}
