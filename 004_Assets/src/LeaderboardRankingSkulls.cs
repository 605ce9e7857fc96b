/*
 * Holds the bronze, silver and gold skull-count labels of a leaderboard row.
 */
using UnityEngine;

public class LeaderboardRankingSkulls : MonoBehaviour {

	public LocalizedLabel BronzeSkullLabel;
	public LocalizedLabel SilverSkullLabel;
	public LocalizedLabel GoldSkullLabel;


}
