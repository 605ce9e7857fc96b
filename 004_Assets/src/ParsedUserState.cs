/*
 * Root object of the parsed user data, composing many of the other Parsed types into one tree:
 * profile and settings, regiments and inventory, world progress, merchant and transient shop
 * state, events and leaderboard, and reward-related state. Eight of its collections are
 * dictionaries keyed by string ids, and five are arrays.
 */
using System.Collections.Generic;

public class ParsedUserState
{
	public int lastLogin = -1;
	public int lastUpdate = -1;
	public ParsedPlayerState player;
	public ParsedSettings settings;
	public Dictionary<string, ParsedStatefulRegiment> regiments;
	public ParsedInventory inventory;
	public Dictionary<string, ParsedResource> resources;
	public ParsedUnlocks unlocks;
	public Dictionary<string, JsonParsedItemState> itemStates;
	public ParsedConfigItem[] itemDetails;
	public ParsedUserStateQueues queues;
	public Dictionary<string, ParsedRewardToken> redeemables;
	public Dictionary<string, ParsedInvasionTarget> invasions;
	public ParsedWorldConfig world;
	public Dictionary<string, ParsedTutorialState> tutorialStates;
	/// <summary>
	/// Type nested inside UserStateParser rather than a top-level class.
	/// </summary>
	public UserStateParser.ParsedMetaData metaData;
	public ParsedMerchant merchant;
	public ParsedTransientState transientState;
	public ParsedUserEvent[] events;
	public ParsedEventHistory[] eventHistory;
	public ParsedFutureEvent[] futureEvents;
	public ParsedLeaderboard leaderboard;
	public ParsedPendingAction[] pendingActions;
	/// <summary>
	/// Boss progress per key; boss metadata lives separately under transientState.bosses.
	/// </summary>
	public Dictionary<string, ParsedBossState> bosses;
	public ParsedLoginRewardState loginRewards;
	public ParsedExpeditionData expeditionData;
	public Dictionary<string, ParsedSubscription> subscriptions;
	public ParsedVideoAdsOccurences videoAds;
}
