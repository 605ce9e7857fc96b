/*
 * Connects the game to the Alsanor tracking library. The constructor registers the instance as a
 * parameter provider and installs session start and end callbacks, and static methods build
 * start-of-round and end-of-round events from tracking data interfaces. Global player values come
 * from a SelfUpdatingGlobalParametersTrackingData built from the game controllers, but
 * AddParametersTo adds them only after Start has run. OnSessionStart stores the session start
 * time, which OnSessionEnd subtracts to get the duration. Factory methods hand out fresh event
 * objects; createRankUpCall fills its object from the regiments controller, which Destroy
 * releases.
 */
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Tracking.Parameters;

namespace Hero.Tracking
{
	public class TrackingController : IParameterProvider
	{
		/// <summary>
		/// Short keys under which AddParametersTo adds player-wide values to tracking data; only
		/// GLOBAL_MATCHEDLOCALE is public.
		/// </summary>
		const string GLOBAL_PLAYER_ARMY_SCORE = "pas";
		const string GLOBAL_BATTLE_COUNT = "bc";
		const string GLOBAL_HARD_CURRENCY = "hac";
		const string GLOBAL_SOFT_CURRENCY = "soc";
		const string GLOBAL_AVAILABLE_PVE_BATTLES = "pve";
		const string GLOBAL_AVAILABLE_PVP_BATTLES = "pvp";
		const string GLOBAL_AVAILABLE_BANDIT_BATTLES = "bandits";
		const string GLOBAL_USER_ID = "sbsuserid";
		const string GLOBAL_MAX_FUNNEL_STEP = "mfs";
		const string GLOBAL_ENVIRONMENT = "env";
		public const string GLOBAL_MATCHEDLOCALE = "glang";

		/// <summary>
		/// "eor" is the end-of-round event name, and the constants after it are the keys that
		/// TrackEndOfRound fills.
		/// </summary>
		const string END_OF_ROUND_TRACKING_CALL = "eor";
		const string END_OF_ROUND_OUTCOME = "outcome";
		const string END_OF_ROUND_ENEMY_ARMYSCORE = "eas";
		const string END_OF_ROUND_ATTACKS = "attacks";
		const string END_OF_ROUND_TURNS = "turns";
		const string END_OF_ROUND_UNITS = "units";
		const string END_OF_ROUND_LOSSES = "losses";
		const string END_OF_ROUND_ENEMY_UNITS = "eunits";
		const string END_OF_ROUND_ENEMY_LOSSES = "elosses";
		const string END_OF_ROUND_ENVIRONMENT_UNITS = "envunits";
		const string END_OF_ROUND_ENVIRONMENT_LOSSES = "envlosses";
		const string END_OF_ROUND_STRONG_ATTACKS = "strong";
		const string END_OF_ROUND_ABILITY_ATTACKS = "ability";
		const string END_OF_ROUND_CRUSHING = "crushing";
		const string END_OF_ROUND_CRUSHING_CONDITION = "cv_cond";
		const string END_OF_ROUND_CRUSHING_LIMIT = "cv_limit";
		/// <summary>
		/// "battleid" and "shireid" match the start-of-round keys, so both events report the battle
		/// and the shire under the same names.
		/// </summary>
		const string END_OF_ROUND_BATTLE_ID = "battleid";
		const string END_OF_ROUND_SHIRE_ID = "shireid";
		const string END_OF_ROUND_SPAWN_POINT_SET_ID = "spawnid";
		const string END_OF_ROUND_ARMY_ID = "armyid";
		const string END_OF_ROUND_MAP_ID = "mapid";
		const string END_OF_ROUND_AI_STRATEGY_TYPE = "aistrat";
		const string END_OF_ROUND_BATTLE_TYPE = "type";
		const string END_OF_ROUND_HARD_CURRENCY_DROP = "hac_drop";
		const string END_OF_ROUND_SOFT_CURRENCY_DROP = "soc_drop";
		const string END_OF_ROUND_LOOT_ITEM_1 = "item1";
		const string END_OF_ROUND_LOOT_ITEM_2 = "item2";
		const string END_OF_ROUND_LOOT_ITEM_3 = "item3";
		const string END_OF_ROUND_LOOT_ITEM_4 = "item4";
		const string END_OF_ROUND_SHARD_TYPE = "shard_t";
		const string END_OF_ROUND_SHARD_AMOUNT = "shard_a";
		const string END_OF_ROUND_REGION = "region";
		const string END_OF_ROUND_ROUND_TIME = "time";
		const string END_OF_ROUND_AVERAGE_FPS = "fpsavg";
		const string END_OF_ROUND_LOWEST_FPS = "fpslow";
		const string END_OF_ROUND_LOWEST_SUSTAINED_FPS = "fpsls";
		const string END_OF_ROUND_PVP_RANK = "pvprank";
		const string END_OF_ROUND_PVP_POINTS = "pvppoints";
		const string END_OF_ROUND_WAGON_SPAWNED = "wagon";
		const string END_OF_ROUND_WAGON_REGIMENT = "wreg";
		const string END_OF_ROUND_WAGON_ROUND     = "wround";
		const string END_OF_ROUND_MEDAL = "medal";
		const string END_OF_ROUND_GOLD_REGIMENT = "greg";
		const string END_OF_ROUND_SILVER_REGIMENT = "sreg";
		const string END_OF_ROUND_BRONZE_REGIMENT = "breg";
		const string END_OF_ROUND_SEASON_BRACKET = "division";
		const string END_OF_ROUND_SEASON_POINTS = "pvpspoints";
		const string END_OF_ROUND_SEASON_RANK = "pvpsrank";
		const string END_OF_ROUND_ENEMY_TROPHIES = "etrophies";

		/// <summary>
		/// Key OnSessionEnd uses for the session length in seconds.
		/// </summary>
		const string END_OF_SESSION_DURATION = "duration";

		const string START_OF_ROUND_TRACKING_CALL = "sor";
		const string START_OF_ROUND_BATTLE_ID = "battleid";
		const string START_OF_ROUND_SHIRE_ID = "shireid";

		/// <summary>
		/// Key that OnSessionStart sets to "notification" or "appstart".
		/// </summary>
		const string START_OF_ROUND_SOURCE = "source";

		/// <summary>
		/// False until Start runs; while it is false, AddParametersTo adds nothing.
		/// </summary>
		bool areControllersSetUp;
		/// <summary>
		/// Source of the global values; it is disposed in Destroy.
		/// </summary>
		IGlobalParametersTrackingData globalParametersData = null;
		Alsanor.Tracking.BaseParameters baseParameters;
		RegimentsController _regimentsController;
		/// <summary>
		/// Set in OnSessionStart and read in OnSessionEnd.
		/// </summary>
		DateTime _sessionStart;

		public TrackingController(RegimentsController regimentsController, MetaDataController metaDataController, SupplyController supplyController, WorldMapController worldMapController, Hero.Models.GameModel gameModel)
		{
			// The global values object receives every controller and the game model. This class
			// keeps only the regiments controller for itself, for createRankUpCall.
			globalParametersData = new SelfUpdatingGlobalParametersTrackingData(regimentsController, metaDataController, supplyController, worldMapController, gameModel);
			baseParameters = new Alsanor.Tracking.BaseParameters();

			_regimentsController = regimentsController;

			// The callbacks are assigned, not added, so they replace any handlers already set on
			// Tracking.
			Alsanor.Tracking.Tracking.AddParameterProvider(this);
			Alsanor.Tracking.Tracking.onSessionStart = OnSessionStart;
			Alsanor.Tracking.Tracking.onSessionEnd = OnSessionEnd;


			DebugLog.Info("Initialized TrackingController");
		}

		public string LastNotificationId { get; set; }

		/// <summary>
		/// When true, the next OnSessionStart clears it and returns false.
		/// </summary>
		public bool CheckingNotifications { get; set; }

		private bool OnSessionStart(Dictionary<string, object> data)
		{
			// The start time is stored before any check, so it is updated even when the method
			// returns false.
			_sessionStart = Alsanor.ThreadSafe.Time.UtcNow();

			// A non-empty notification id marks the session as opened from a notification. With id
			// "n1", source becomes "notification" and source2 becomes "n1"; with a null or empty
			// id, source is "appstart". The id is not cleared here, so it applies to later
			// sessions until it is reset.
			if (!string.IsNullOrEmpty(LastNotificationId))
			{
				data[START_OF_ROUND_SOURCE] = "notification";
				data["source2"] = LastNotificationId;
			}
			else
			{
				data[START_OF_ROUND_SOURCE] = "appstart";
			}

			DebugLog.Info("Traking.OnSessionStart called");

			// The flag affects only one session start, since it is reset before returning false.
			if (CheckingNotifications)
			{
				CheckingNotifications = false;
				return false;
			}

			return true;
		}

		private void OnSessionEnd(Dictionary<string,object> data)
		{
			TimeSpan duration = Alsanor.ThreadSafe.Time.UtcNow() - _sessionStart;
			// The cast truncates to whole seconds: a session of 90.7 seconds sends 90.
			var t = (int)duration.TotalSeconds;

			data[END_OF_SESSION_DURATION] = t;
		}

		/// <summary>
		/// Destroy this instance.
		/// </summary>
		public void Destroy()
		{
			// After unregistering, this instance is no longer offered as a parameter provider; the
			// session callbacks stay assigned.
			globalParametersData.Dispose();
			// Once this is null, createRankUpCall must not be called.
			_regimentsController = null;
			Alsanor.Tracking.Tracking.RemoveParameterProvider(this);
		}

		public void Start()
		{
			// Enables the global values in AddParametersTo; nothing sets the flag back to false.
			areControllersSetUp = true;
		}

		/// <summary>
		/// Add this instance parameters values to "data" dictionary.
		/// </summary>
		/// <param name="data">Data.</param>
		public void AddParametersTo(Dictionary<string, object> data)
		{
			if (!areControllersSetUp)
			{
				return;
			}

			// Each value is read from globalParametersData at call time, and indexer assignment
			// overwrites any existing entry with the same key rather than throwing.
			data[GLOBAL_PLAYER_ARMY_SCORE] = globalParametersData.ArmyScore();
			data[GLOBAL_BATTLE_COUNT] = globalParametersData.BattleCount();
			data[GLOBAL_HARD_CURRENCY] = globalParametersData.HardCurrency();
			data[GLOBAL_SOFT_CURRENCY] = globalParametersData.SoftCurrency();
			data[GLOBAL_AVAILABLE_PVE_BATTLES] = globalParametersData.AvailablePveBattles();
			data[GLOBAL_AVAILABLE_PVP_BATTLES] = globalParametersData.AvailablePvpBattles();
			data[GLOBAL_AVAILABLE_BANDIT_BATTLES] = globalParametersData.AvailableBanditBattles();
			data[GLOBAL_USER_ID] = globalParametersData.UserID();
			data[GLOBAL_MAX_FUNNEL_STEP] = globalParametersData.MaxFunnelStep();
            // The environment comes from the MetaData constant rather than from the global values
            // object.
            data[GLOBAL_ENVIRONMENT] = MetaData.TRACKING_ENV;
            data[GLOBAL_MATCHEDLOCALE] = globalParametersData.MatchedLocale();
		}

		public void AddBaseParameters(Dictionary<string, object> data)
		{
			// Delegates entirely to the library's BaseParameters instance created in the
			// constructor.
			baseParameters.AddParametersTo(data);
		}

		/// <summary>
		/// Static, so it needs no controller instance. It reads every field from the given tracking
		/// data, sends one "eor" event, then records the finished-battle funnel step when the data
		/// asks for it.
		/// </summary>
		public static void TrackEndOfRound(IEndOfRoundTrackingData trackingData) {
			var data = new Dictionary<string, object>();

			data[END_OF_ROUND_OUTCOME] = trackingData.Outcome();
			data[END_OF_ROUND_ENEMY_ARMYSCORE] = trackingData.EnemyArmyscore();
			data[END_OF_ROUND_ATTACKS] = trackingData.Attacks();
			data[END_OF_ROUND_TURNS] = trackingData.Turns();
			data[END_OF_ROUND_UNITS] = trackingData.Units();
			data[END_OF_ROUND_LOSSES] = trackingData.Losses();
			data[END_OF_ROUND_ENEMY_UNITS] = trackingData.EnemyUnits();
			data[END_OF_ROUND_ENEMY_LOSSES] = trackingData.EnemyLosses();
			data[END_OF_ROUND_ENVIRONMENT_UNITS] = trackingData.EnvironmentUnits();
			data[END_OF_ROUND_ENVIRONMENT_LOSSES] = trackingData.EnvironmentLosses();
			data[END_OF_ROUND_STRONG_ATTACKS] = trackingData.StrongAttacks();
			data[END_OF_ROUND_ABILITY_ATTACKS] = trackingData.AbilityAttacks();
			data[END_OF_ROUND_CRUSHING] = trackingData.Crushing();
			data[END_OF_ROUND_CRUSHING_CONDITION] = trackingData.CrushingCondition();
			data[END_OF_ROUND_CRUSHING_LIMIT] = trackingData.CrushingLimit();
			data[END_OF_ROUND_BATTLE_ID] = trackingData.BattleId();
			data[END_OF_ROUND_SHIRE_ID] = trackingData.ShireId();
			data[END_OF_ROUND_SPAWN_POINT_SET_ID] = trackingData.SpawnPointSetId();
			data[END_OF_ROUND_ARMY_ID] = trackingData.ArmyId();
			data[END_OF_ROUND_MAP_ID] = trackingData.MapId();
			data[END_OF_ROUND_AI_STRATEGY_TYPE] = trackingData.AiStrategyType();
			data[END_OF_ROUND_BATTLE_TYPE] = trackingData.BattleType();
			data[END_OF_ROUND_HARD_CURRENCY_DROP] = trackingData.HardCurrencyDrop();
			data[END_OF_ROUND_SOFT_CURRENCY_DROP] = trackingData.SoftCurrencyDrop();
			data[END_OF_ROUND_LOOT_ITEM_1] = trackingData.LootItem1();
			data[END_OF_ROUND_LOOT_ITEM_2] = trackingData.LootItem2();
			data[END_OF_ROUND_LOOT_ITEM_3] = trackingData.LootItem3();
			data[END_OF_ROUND_LOOT_ITEM_4] = trackingData.LootItem4();
			data[END_OF_ROUND_SHARD_TYPE] = trackingData.ShardType();
			data[END_OF_ROUND_SHARD_AMOUNT] = trackingData.ShardAmount();
			data[END_OF_ROUND_REGION] = trackingData.Region();
			data[END_OF_ROUND_ROUND_TIME] = trackingData.RoundTime();
			data[END_OF_ROUND_AVERAGE_FPS] = trackingData.AverageFps();
			data[END_OF_ROUND_LOWEST_FPS] = trackingData.LowestFps();
			data[END_OF_ROUND_LOWEST_SUSTAINED_FPS] = trackingData.LowestSustainedFps();
			data[END_OF_ROUND_PVP_RANK] = trackingData.PvpRank();
			data[END_OF_ROUND_PVP_POINTS] = trackingData.PvpPoints();
			data[END_OF_ROUND_WAGON_SPAWNED] = trackingData.LootWagonSpawned();
			data[END_OF_ROUND_WAGON_REGIMENT] = trackingData.LootWagonRegiment();
			data[END_OF_ROUND_WAGON_ROUND] = trackingData.LootWagonRound();
			data[END_OF_ROUND_MEDAL] = trackingData.BestBrigandIslandMedal();
			data[END_OF_ROUND_GOLD_REGIMENT] = trackingData.GoldMedalRegiment();
			data[END_OF_ROUND_SILVER_REGIMENT] = trackingData.SilverMedalRegiment();
			data[END_OF_ROUND_BRONZE_REGIMENT] = trackingData.BronzeMedalRegiment();
			data[END_OF_ROUND_SEASON_BRACKET] = trackingData.Bracket();
			data[END_OF_ROUND_SEASON_POINTS] = trackingData.SeasonPoints();
			data[END_OF_ROUND_SEASON_RANK] = trackingData.SeasonRank();

			Alsanor.Tracking.Tracking.Track(END_OF_ROUND_TRACKING_CALL, data);

			// The funnel step runs after the "eor" event is tracked and uses the same shire id.
			if (trackingData.TrackEndOfRoundFunnel())
			{
				OnrampFunnel.TrackFinishBattle(trackingData.ShireId());
			}
		}

		public static void TrackAuthorizedUser(string service, string oldId, string newId) {
		}

		/// <summary>
		/// Sends a "sor" event carrying only the battle id; NotifyBattleStarted sends the same
		/// event name with the shire id as well.
		/// </summary>
		public static void TrackStartOfRound(IStartOfRoundTrackingData trackingData) {
			var data = new Dictionary<string, object>();

			data[START_OF_ROUND_BATTLE_ID] = trackingData.BattleId();

			Alsanor.Tracking.Tracking.Track(START_OF_ROUND_TRACKING_CALL, data);
		}

		/// <summary>
		/// The mission id goes out under the "shireid" key, next to the battle UUID.
		/// </summary>
		public void NotifyBattleStarted(string _MissionId, string battleUUID) {
			var data = new Dictionary<string, object> ();

			data [START_OF_ROUND_SHIRE_ID] = _MissionId;
			data [START_OF_ROUND_BATTLE_ID] = battleUUID;

			Alsanor.Tracking.Tracking.Track(START_OF_ROUND_TRACKING_CALL, data);	
		}

		/// <summary>
		/// Each factory returns a new object; because data objects with a send guard track only
		/// once, each event needs a fresh one.
		/// </summary>
		public TrackPurchaseData createPurchaseCall()
		{
			return new TrackPurchaseData();
		}

		public TrackPromoteData createPromoteCall()
		{
			return new TrackPromoteData();
		}

		public TrackRankUpData createRankUpCall(string regimentId, int gainedXp, RankUpXPSource source)
		{
			// Rank, XP and star level are read from the regiment when the call is created, so they
			// reflect its state at that moment, not when send runs.
			var call = new TrackRankUpData();

			// Assumes the regiment id resolves; the result is used without a null check.
			var player = _regimentsController.GetPlayersRegiment(regimentId);
			var rank = player._Level;
			var xp = player._CurrentXP;
			var starRank = player._StarLevel;

			call.Regiment = regimentId;
			call.Rank = rank;
			call.XP = xp;
			call.StarRank = starRank;
			call.XPGained = gainedXp;
			call.XPSource = source;

			return call;
		}

		public TrackLootData createLootCall()
		{
			return new TrackLootData();
		}

		public TrackUpgradeCardData createUpgradeCardCall()
		{
			return new TrackUpgradeCardData();
		}

		public TrackUpgradeSetData createUpgradeSetCall()
		{
			return new TrackUpgradeSetData();
		}

		public TrackMerchantData createMerchantCall()
		{
			return new TrackMerchantData();
		}
		
		public TrackEventData createEventCall()
		{
			return new TrackEventData();
		}
	}
}
