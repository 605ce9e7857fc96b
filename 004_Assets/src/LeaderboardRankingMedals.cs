/*
 * Groups the six medal-count labels that PlayerRankingTableCell fills for the medals ranking type.
 */
using UnityEngine;

public class LeaderboardRankingMedals : MonoBehaviour {
	
	public LocalizedLabel BronzeMedalLabel;
	public LocalizedLabel SilverMedalLabel;
	public LocalizedLabel GoldMedalLabel;
	public LocalizedLabel PlatinumMedalLabel;
	public LocalizedLabel DiamondMedalLabel;
	public LocalizedLabel StarMedalLabel;

}
