/*
 * Describes one mission: its type, map, spawn point set, art and material swap, enemy army and
 * strategy, reward previews, loading screens and per-key performance indicators, together with the
 * shire metadata that links it to an army and battle.
 */
using System.Collections.Generic;

public class ParsedMissionConfig
{
	public string type;

	public string mapId;

	public string spawnPointSetId;

	public string itemDataId;

	public string[] environmentItems;

	public string id;

	public string artId;

	public string materialSwapId;

	public int createdAt;

	/// <summary>
	/// Nullable, so a missing respawn time stays distinct from an explicit zero.
	/// </summary>
	public int? respawnableAt;

	public ParsedStrategy strategy;

	public ParsedCampaignRegiment[] army;

	public ParsedPlayableShireMetadata metaData;

	public ParsedRewardPreviewConfig[] rewardPreviews;

	public Dictionary<string, string[]> loadingScreens;

	public Dictionary<string, ParsedPerformanceDescription> performanceIndicator;
}
