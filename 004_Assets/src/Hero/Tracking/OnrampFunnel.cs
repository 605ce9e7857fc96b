/*
 * Holds the fixed onboarding steps as shared FunnelStep instances and builds per-id steps on
 * demand. Every track goes through FunnelStep.Track, so a step name is recorded and sent only once
 * while its PlayerPrefs key exists, and the latest new step becomes the max reached step.
 */
namespace Hero.Tracking
{
	/// <summary>
	/// The onboarding funnel's steps, in the order a new player reaches them: the app's start, the first shires
	/// and battles, the first battle's attack and kills, the barracks and drill sergeant tutorials, the eighth
	/// battle's cinematic, the eleventh battle's (Grubak's) dialogues and cinematic, then province exploration.
	/// Steps of a shire or province are named with its id.
	/// </summary>
	public static class OnrampFunnel
	{
		/// <summary>
		/// Constructing a step only stores its name and tracks nothing until Track is called, so
		/// creating these at class load sends nothing.
		/// </summary>
		public static readonly FunnelStep Awake = new FunnelStep("Awake");
		public static readonly FunnelStep Tutorial_Battle_1_Attack = new FunnelStep("Tutorial_Battle_1_Attack");
		public static readonly FunnelStep Tutorial_Battle_1_Kill_Unit = new FunnelStep("Tutorial_Battle_1_Kill_Unit");
		public static readonly FunnelStep Tutorial_Battle_1_Kill_Unit2 = new FunnelStep("Tutorial_Battle_1_Kill_Unit2");
		public static readonly FunnelStep Tutorial_Battle_1_Finish = new FunnelStep("Tutorial_Battle_1_Finish");
		public static readonly FunnelStep Army_Tap = new FunnelStep("Army_Tap");
		public static readonly FunnelStep Upgrade_Tap = new FunnelStep("Upgrade_Tap");
		public static readonly FunnelStep Army_Tap_Banner = new FunnelStep("Army_Tap_Banner");
		public static readonly FunnelStep Army_Tap_Equip = new FunnelStep("Army_Tap_Equip");
		public static readonly FunnelStep Start_Cinematik_Taras = new FunnelStep("Start_Cinematik_Taras");
		public static readonly FunnelStep End_Cinematik_Taras = new FunnelStep("End_Cinematik_Taras");
		public static readonly FunnelStep Grubak_Dialogue_1 = new FunnelStep("Grubak_Dialogue_1");
		public static readonly FunnelStep Grubak_Dialogue_2 = new FunnelStep("Grubak_Dialogue_2");
		public static readonly FunnelStep Grubak_Dialogue_3 = new FunnelStep("Grubak_Dialogue_3");
		public static readonly FunnelStep Start_Cinematik_Grubak = new FunnelStep("Start_Cinematik_Grubak");
		public static readonly FunnelStep End_Cinematik_Grubak = new FunnelStep("End_Cinematik_Grubak");
		public static readonly FunnelStep Grubak_Dialogue_4 = new FunnelStep("Grubak_Dialogue_4");
		public static readonly FunnelStep Grubak_Dialogue_5 = new FunnelStep("Grubak_Dialogue_5");
		public static readonly FunnelStep Grubak_Dialogue_5_1 = new FunnelStep("Grubak_Dialogue_5_1");
		public static readonly FunnelStep Grubak_Dialogue_6 = new FunnelStep("Grubak_Dialogue_6");

		public static void TrackTapShire(string shireId)
		{
			Track("Tap_Shire", shireId);
		}

		/// <summary>
		/// Takes a mission id, not a shire id, so these steps are named after missions.
		/// </summary>
		public static void TrackStartMission(string missionId)
		{
			Track("Start_Mission", missionId);
		}

		public static void TrackStartBattle(string shireId)
		{
			Track("Start_Battle", shireId);
		}

		public static void TrackFinishBattle(string shireId)
		{
			Track("Finish_Battle", shireId);
		}

		/// <summary>
		/// The step name is "Confirm_Rewards", not the method's name.
		/// </summary>
		public static void TrackConfirmRewardsMission(string shireId)
		{
			Track("Confirm_Rewards", shireId);
		}

		public static void TrackDiscoverExploreProvice(string provinceId)
		{
			Track("Discover_Explore_Province", provinceId);
		}

		public static void TrackTapExploreProvice(string provinceId)
		{
			Track("Tap_Explore_Province", provinceId);
		}

		public static void TrackBuyExploreProvice(string provinceId)
		{
			Track("Buy_Explore_Province", provinceId);
		}

		/// <summary>
		/// Builds a fresh step named step, underscore, id. For example, TrackStartBattle("s3")
		/// gives "Start_Battle_s3" with key "funnel_Start_Battle_s3", so each shire or province id
		/// is tracked once on its own and the latest new one becomes MaxReached. A null id
		/// concatenates as empty, giving "Start_Battle_".
		/// </summary>
		private static void Track(string step, string id)
		{
			new FunnelStep(step + "_" + id).Track();
		}
	}
}
