/*
 * One method per value of the end-of-round call, grouped into outcome and combat counts, crushing,
 * battle setup, currency and loot, timing and frame rate, ranking, loot wagon, medals and season.
 */
namespace Hero.Tracking
{
	/// <summary>
	/// The values of the end of round tracking call ("eor").
	/// </summary>
	public interface IEndOfRoundTrackingData
	{
		string Outcome();
		int EnemyArmyscore();
		int Attacks();
		int Turns();
		int Units();
		int Losses();
		int EnemyUnits();
		int EnemyLosses();
		int EnvironmentUnits();
		int EnvironmentLosses();
		int StrongAttacks();
		int AbilityAttacks();
		bool Crushing();
		string CrushingCondition();
		int CrushingLimit();
		string BattleId();
		string ShireId();
		string SpawnPointSetId();
		string ArmyId();
		string MapId();
		string AiStrategyType();
		string BattleType();
		int HardCurrencyDrop();
		int SoftCurrencyDrop();
		/// <summary>
		/// Four fixed loot slots, one method each.
		/// </summary>
		string LootItem1();
		string LootItem2();
		string LootItem3();
		string LootItem4();
		string ShardType();
		int ShardAmount();
		string Region();
		int RoundTime();
		/// <summary>
		/// The three frame-rate figures are floats; the other counts are ints.
		/// </summary>
		float AverageFps();
		float LowestFps();
		float LowestSustainedFps();
		int PvpRank();
		int PvpPoints();
		bool LootWagonSpawned();
		string LootWagonRegiment();
		int LootWagonRound();
		string BestBrigandIslandMedal();
		string GoldMedalRegiment();
		string SilverMedalRegiment();
		string BronzeMedalRegiment();
		int Bracket();
		int SeasonPoints();
		int SeasonRank();
		bool TrackEndOfRoundFunnel();
	}
}
