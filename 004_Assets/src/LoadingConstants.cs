/// <summary>
/// Central table of string keys that the rest of the game passes to its loaders: mostly
/// slash-separated asset paths, plus a few object names and ids. It also holds small helpers that
/// build paths. Fixed paths are fields read directly. Paths that vary by map, config, particle,
/// material, model or point of interest are made by filling a name into one of the format templates
/// near the end. One helper builds the package that lists the assets the Brigand Island screens
/// need. The helpers keep no state of their own and read the current values of these fields at call
/// time.
/// </summary>
public static class LoadingConstants {
	/// <summary>
	/// Only these three entries are const, so their text is compiled into each caller. Every other
	/// entry below is a static field whose current value is read each time it is used, including by
	/// the helper methods.
	/// </summary>
	public const string WORLDMAP_EXCLAMATION_INDICATOR = "WorldMap/BattleIndicators/Map_Exclamation_01";
	public const string WORLDMAP_BOSS_INDICATOR        = "WorldMap/BattleIndicators/Boss";
	public const string WORLDMAP_HARBOUR_INDICATOR     = "WorldMap/Map_GodRay";


	/// <summary>
	/// A level name rather than an asset path: the bundle test loader loads this level when a
	/// bundle fails to download.
	/// </summary>
	public static string CLEAN                         = "Empty";
	public static string ARCHIE_CAMERA_ROOT_SYSTEM     = "Camera/ArchieCameraRootSystem";
	public static string ARCHIE_CAMERA_SETTINGS        = "Camera/ArchieCameraSettings";
	public static string NEW_REGIMENT_SHOWOFF_CORNER   = "WorldMap/NewRegimentShowOffCorner";
	public static string GRID                          = "Prefabs/Grid";
	/// <summary>
	/// The TYPE_ entries and the two tree entries hold a bare object name with no folder, unlike
	/// the slash-separated paths around them.
	/// </summary>
	public static string TYPE_LOOT_WAGON               = "LootWagon";
	public static string TYPE_EXPLOSIVES               = "Prop_Explosives";
	public static string TYPE_MORTAR                   = "Mortar";
	public static string HEALING_TREE 				   = "Prop_HealingTree_01";
	public static string CORRUPTING_TREE 			   = "Prop_TreeOfDispair_01";
	/// <summary>
	/// Points to a material asset, not a prefab, under the Models folder.
	/// </summary>
	public static string MAP_SHIREBORDER_RED		   = "Models/Map/Materials/Map_ShireBorder_Red";

	  // ----------------------------
	  // *** GUI / UI / UIRoot ***
	  public static string UI_ROOT_PATH					= "UI/UIRoot2D";
	  /// <summary>
	  /// Separate 2D UI roots for loading screens and for the network popup, each with its own path
	  /// beside the main UI root.
	  /// </summary>
	  public static string UI_ROOT2D_LOADING_SCREENS		= "UI/UIRoot2D_LoadingScreens";
	  public static string UIROOT2D_NETWORK_POPUP		= "UI/UIRoot2D_NetworkPopup";
	  public static string UI_SETTING_SCREEN	            = "UI/WorldMap/Settings_Panel";
      public static string NICE_EXCEPTIONS               = "UI/NiceExceptions";


	  // *** Battle and Hero UI prefabs***
	  public static string REGIMENT_COREGAME_PORTRAIT_WIDGET = "UI/Battle/Portraits/RegimentCoreGamePortraitWidget";
	  public static string REGIMENT_ARMY_SETUP_PORTRAIT_WIDGET = "UI/Battle/Portraits/RegimentArmySetupPortraitWidget";

	  // *** BARRACKS ***
      public static string BARRACKS_PANEL             = "UI/Barracks/Barracks_Panel";
      /// <summary>
      /// Filed under the barracks heading, although its path lies in the RewardScreen folder with
      /// the other reward screens.
      /// </summary>
      public static string REGIMENT_PROMOTION_REWARDS_SCREEN = "UI/RewardScreen/Regiment_Promotion_Rewards_Screen";



      // *** BARRACKS : ITEMS & CELLS***
      public static string ITEM_EQUIP_WIDGET             = "UI/Widgets/ItemEquipWidget";
	  public static string REGIMENT_WITH_ITEMS_WIDGET    = "UI/Widgets/RegimentWithItemsWidget";


	  // *** BARRACKS: GRID ***
	  public static string REGIMENT_GRID_PORTRAIT_WIDGET = "UI/RegimentGrid/Widgets/Regiment_Grid_Portrait_Widget";
	  public static string REGIMENT_GRID_PANEL = "UI/RegimentGrid/RegimentGrid_Panel";
	  public static string REGIMENT_GRID_COMING_SOON_PORTRAIT_WIDGET = "UI/RegimentGrid/Widgets/Regiment_Placeholder_Portrait";
	  /// <summary>
	  /// An atlas path rather than a prefab, holding regiment placeholder icons next to the
	  /// placeholder portrait widget above.
	  /// </summary>
	  public static string REGIMENT_PLACEHOLDER_ICON_ATLAS = "UI/Atlases/Barracks/Regiments/RegimentPlaceholders";
	
	  
	  // *** BARRACKS -> DRILL_SERGEANT ***
	  public static string ITEMSCELL             = "UI/Widgets/ItemsCell";
	  public static string UPGRADESCELL          = "UI/Widgets/UpgradesCell";
	  public static string DRILL_SGT_PANEL       = "UI/DrillSergeant/DrillSgt_Panel";


	  // *** WIDGETS : TOOLTIPS ***
	  public static string TOOLTIP_CONTAINER                   = "UI/TooltipContainer";
	  /// <summary>
	  /// Tooltip prefabs often come in pairs where the second path adds a _Down suffix, as here and
	  /// in the shard, faction, army and plain-text entries below.
	  /// </summary>
	  public static string ABILITY_TOOLTIP                     = "UI/Widgets/AbilityTooltipWidget";
	  public static string ABILITY_TOOLTIP_DOWN                = "UI/Widgets/AbilityTooltipWidget_Down";
	  public static string CONSUMABLE_WIDGET                   = "UI/Widgets/ConsumableWidget";
	  public static string CONSUMABLE_POPUP                    = "UI/Popups/Consumable_PopupWidget";
	  public static string PLAIN_TEXT_TOOLTIP_DOWN			  = "UI/Widgets/PlainTextTooltipWidgetDown";
	  public static string DAILY_LOGIN_REWARD_WIDGET           = "UI/DailyLoginBonus/Widgets/DailyItemWidget";
	  /// <summary>
	  /// Lives in the shared UI/Widgets folder, unlike the daily-login item widget and panel, which
	  /// sit under DailyLoginBonus.
	  /// </summary>
	  public static string DAILY_LOGIN_REWARD_PLACEHOLDER_WIDGET           = "UI/Widgets/DailyLoginRewardPlaceholderWidget";
	  public static string DAILY_LOGIN_REWARDS_PANEL   = "UI/DailyLoginBonus/DailyLogin_Panel";
	  public static string REWARD_RESOURCE_WIDGET			  = "UI/Widgets/RewardResourceWidget";
	  public static string CHEST_WIDGET                        = "UI/Widgets/ChestWidget";
	  public static string BUTTON_WITH_COST_WIDGET             = "UI/Widgets/ButtonWithCostWidget";
	  // battle briefing
	  public static string BATTLE_BRIEFING_REWARD_TOOLTIP_DOWN = "UI/WorldMap/BattleBriefing_Reward_Tooltip_Down";
	  public static string BATTLE_BRIEFING_FACTION_TOOLTIP     = "UI/WorldMap/BattleBriefing_Faction_Tooltip";
	  public static string BATTLE_BRIEFING_FACTION_TOOLTIP_DOWN = "UI/WorldMap/BattleBriefing_Faction_Tooltip_Down";
	  public static string BATTLE_BRIEFING_ARMY_TOOLTIP        = "UI/WorldMap/BattleBriefing_Unit_Tooltip";
	  public static string BATTLE_BRIEFING_ARMY_TOOLTIP_DOWN   = "UI/WorldMap/BattleBriefing_Unit_Tooltip_Down";
	  public static string REGIMENT_SHARD_USAGE_TOOLTIP 		  = "UI/Widgets/RegimentShardUsageTooltipWidget";
	  public static string REGIMENT_SHARD_USAGE_TOOLTIP_DOWN 		  = "UI/Widgets/RegimentShardUsageTooltipWidget_Down";
	  public static string PLAIN_TEXT_TOOLTIP = "UI/Widgets/PlainTextTooltipWidget";

	  // *** WIDGETS : LANGUAGE ***
	  public static string CONFIRM_LANGUAGE_POPUP        = "UI/Popups/ConfirmLanguagePopupWidget";
	  public static string LANGUAGE_BUTTON_WIDGET  = "UI/Widgets/LanguageButtonWidget";
	
	  // *** REWARD LOCATIONS ***
	  public static string SHIRELIBERATION_REWARDS_SCREEN = "UI/RewardScreen/ShireLiberation_Rewards_Screen";
	  /// <summary>
	  /// These leaderboard popups share the Leaderboard folder with the leaderboard panel and table
	  /// cells further down.
	  /// </summary>
	  public static string LEADERBOARD_REWARDS_SCREEN = "UI/Leaderboard/SeasonRewardPopupWidget";
	  public static string LEADERBOARD_NEWSEASON_SCREEN = "UI/Leaderboard/SeasonInformationPopupWidget";
	  public static string LEADERBOARD_INFO_SCREEN = "UI/Leaderboard/LeaderboardInformationPopupWidget";
	  public static string LEADERBOARD_BRACKET_SCREEN = "UI/Leaderboard/BracketInformationPopupWidget";

	  // *** NOTIFICATION ***
	  public static string NOTIFICATION_POPUP = "UI/Popups/NotificationPopupWidget";
	  
	  // *** SUBSCRIPTIONS ***
	  public static string SUBSCRIPTION_POPUP = "UI/Subscription/SubscriptionPopupWidget";
	  /// <summary>
	  /// An identifier, not a path: it has no folder prefix even though it sits among UI paths.
	  /// </summary>
	  public static string HARDCURRENCY = "hardCurrency";

	  /// <summary>
	  /// Builds the path by concatenation, so an art package of Gold gives
	  /// UI/RewardScreen/Gold_Rewards_Screen. A null package concatenates as empty and yields
	  /// UI/RewardScreen/_Rewards_Screen.
	  /// </summary>
	  public static string GetGatchaRewardsScreen(string shopItemArtPackage){
	  		return "UI/RewardScreen/" + shopItemArtPackage +"_Rewards_Screen";
	  }
	
	  // ----------------------------
	  // *** PANELS ***  
    
	  
	  // *** INVENTORY ***
	  public static string INVENTORY_PANEL               = "UI/Inventory/Inventory_Panel";
	  public static string ABILITY_WIDGET_WITH_NAME      = "UI/Widgets/AbilityWidgetWithName";
	  // *** BARRACKS:CELLS***
	  public static string BARRACKS_UNITABILITY_PANEL    = "UI/Barracks/Barracks_UnitAbility_Panel";
	  public static string BARRACKS_UNITITEMS_PANEL      = "UI/Barracks/Barracks_UnitItems_Panel";
	  public static string BARRACKS_UNITABOUT_PANEL      = "UI/Barracks/Barracks_UnitAbout_Panel";
	  public static string BARRACKS_UNITLOCKED_PANEL     = "UI/Barracks/Barracks_UnitLocked_Panel";
	  public static string BARRACKS_UNITRECOVERY_PANEL   = "UI/Barracks/Barracks_UnitRecovery_Panel";
	  public static string BARRACKS_UNITSTATDETAIL_PANEL = "UI/Barracks/Barracks_UnitStatDetail_Panel";  
	  
	  // *** FORGE ***
	  public static string FORGE_PANEL                   = "UI/Forge/Forge_Panel";
	  // *** FORGING_PROGRESS ***
	  public static string FORGINGPROGRESS_PANEL         = "UI/Forge/ForgingProgress_Panel";
	  
	  
	  // *** WORLD_MAP ***
	  public static string HARBOUR_PANEL               = "UI/WorldMap/Harbour_Panel";
	  public static string NETWORK_BUSY_FADETOBLACK    = "UI/WorldMap/Network_Busy_FadeToBlack";
	  
	  // *** NavigationRoot ***
	  public static string NAVIGATIONROOT_PANEL  = "UI/NavigationRoot/NavigationRoot_Panel";
	  
	  
	  
	  // *** SHOP ***
	  public static string SHOP_PANEL  = "UI/Shop/Shop_Panel";
	  
	  // *** CREDITS ***
	  public static string CREDITS_PANEL  = "UI/Credits/Credits";
	  /// <summary>
	  /// Listed under the credits heading, but its path is in the WorldMap folder beside the
	  /// network fade-to-black screen.
	  /// </summary>
	  public static string NETWORK_BUSY_PANEL = "UI/WorldMap/Network_Busy_Panel";
	  
	  // *** BATTLELOG ***
	  public static string BATTLELOG_PANEL             = "UI/WorldMap/BattleLog_Panel";
	  
	  // *** DWARFMERCHANT ***
	  public static string DWARFMERCHANT_PANEL         = "UI/DwarfMerchant/DwarfMerchant_Panel";
	
	  // *** POI ***
	  public static string POI_INFO_PANEL              = "UI/POIs/POI_Info_Panel";
	  // *** PROJECTS ***
	  public static string PROJECTS_PANEL              = "UI/WorldMap/Projects_Panel";
	  public static string LEADERBOARD_CHEST_REWARDS_SCREEN = "UI/RewardScreen/Leaderboard_Season_Rewards_Screen";
	  public static string GOLD_CHEST_RIG = "UI/RewardScreen/Gold_Chest_rig";
	  public static string DIAMOND_CHEST_RIG = "UI/RewardScreen/Diamond_Chest_rig";
	  /// <summary>
	  /// Five rank rigs whose level number appears only inside the path; no member of this class
	  /// maps a rank number to one of them, so callers pick the field themselves.
	  /// </summary>
	  public static string CHEST_RIG_RANK_1 = "UI/RewardScreen/PVP_Chest_LVL01_Rig";
	  public static string CHEST_RIG_RANK_2 = "UI/RewardScreen/PVP_Chest_LVL02_Rig";
	  public static string CHEST_RIG_RANK_3 = "UI/RewardScreen/PVP_Chest_LVL03_Rig";
	  public static string CHEST_RIG_RANK_4 = "UI/RewardScreen/PVP_Chest_LVL04_Rig";
	  public static string CHEST_RIG_RANK_5 = "UI/RewardScreen/PVP_Chest_LVL05_Rig";
	
	  public static string UNAVAILABLE_REGIMENT_POPUP = "UI/RegimentGrid/GridInformationPopupWidget";
	
	  /// <summary>
	  /// Returns the current value of LEADERBOARD_CHEST_REWARDS_SCREEN, so a run-time change to
	  /// that field changes what this returns.
	  /// </summary>
	  public static string GetLeaderboardsRewardsAnimScreen(){
		  return LEADERBOARD_CHEST_REWARDS_SCREEN;
	  }
	  
	  public static string SCREEN_POI_EXPEDITIONS = "UI/Expeditions/Expeditions_Panel";
	  public static string BUTTON_EXPEDITION_TAB = "UI/Expeditions/Widgets/ExpeditionTabWidget";
	  public static string SLOT_EXPEDITION_WIDGET = "UI/Expeditions/Widgets/Regiment_Pick_Portrait_Widget";
	  /// <summary>
	  /// Also listed in the Brigand Island package built below, so that package's dependencies
	  /// include this expedition popup.
	  /// </summary>
	  public static string PICK_REGIMENT_POPUP = "UI/Expeditions/Widgets/PickRegiment_PopupWidget";
	  public static string EXPEDITION_BUY_SLOT_POPUP = "UI/Expeditions/Widgets/UnlockSlot_PopupWidget";
	  public static string EXPEDITION_REWARDS_SCREEN = "UI/RewardScreen/Expedition_Collect_Rewards_Screen";
	  public static string BATTLE_RESULT_SCREEN = "UI/RewardScreen/BattleResult_Screen";
	  
	  // *** Backgrounds ***
	  public static string WORLDMAP_PANEL               = "UI/WorldMap/WorldMap_Panel";
	  
	  /// <summary>
	  /// A folder prefix ending in a slash, meant to have an atlas name appended.
	  /// </summary>
	  public static string BOSSES                       = "UI/Atlases/Bosses/";
	  /// <summary>
	  /// A prefix ending in Illustration_, so appending a boss name such as Troll gives
	  /// UI/Atlases/Bosses/Background/Illustration_Troll.
	  /// </summary>
	  public static string BOSSES_ILLUSTRATION          = "UI/Atlases/Bosses/Background/Illustration_";

		
	  public static string SUBSCRIPTION_STARTED_ILLUSTRATION = "Illustration_Subscription";
	  public static string SUBSCRIPTION_ENDED_ILLUSTRATION = "Illustration_Subscription";

	  public static string PAYMENT_DEFERRED_POPUP  = "UI/Popups/PaymentDeferredPopupWidget";
		
	  // *** Tutorial ***
	  public static string FULLSCREEN_BLOCKERVIEW            = "Tutorial/FullscreenBlockerView";
	  /// <summary>
	  /// The tutorial prefabs sit in a top-level Tutorial folder, not under UI.
	  /// </summary>
	  public static string TUTORIAL_TEXT_BLOCKING_INDICATOR  = "Tutorial/TutorialTextBlockingIndicator";
	  public static string TUTORIAL_TEXT                  = "Tutorial/TutorialText";
	  public static string TUTORIAL_POPUP                    = "Tutorial/TutorialPopup";
	  public static string TUTORIAL_CHARACTER                = "Tutorial/TutorialCharacter";
	  
	  public static string TUTORIAL_TILE_INDICATOR           = "Tutorial/TutorialTileIndicator";
	  public static string TUTORIALARROW				           		= "Tutorial/TutorialArrow";
	  /// <summary>
	  /// A bare top-level name with no folder, unlike the tutorial paths above.
	  /// </summary>
	  public static string LOCALIZATION                        = "Localization";
	  
	  
	  /// <summary>
	  /// Sits under Bundled rather than Configs, apart from the config paths below.
	  /// </summary>
	  public static string CONFIGURATION                       = "Bundled/Configuration";
	  
	  /// <summary>
	  /// Each Configs entry equals what GetConfig builds from its last segment. For example,
	  /// GetConfig("effects") returns Configs/effects, the same as CONFIGS_EFFECTS.
	  /// </summary>
	  public static string CONFIGS_SCALARTABLES                = "Configs/scalarTables";
	  public static string CONFIGS_EFFECTS                     = "Configs/effects";
	  public static string CONFIGS_REGIMENT_TEMPLATES 				  = "Configs/regiment_templates";
      public static string CONFIGS_REGIMENTS                   = "Configs/regiments";
      public static string CONFIGS_ARMIES                      = "Configs/armies";
      public static string CONFIGS_BATTLECONFIG                = "Configs/battleConfig";
	  
	  
	  // *** Terrain Data ***
	  public static string TERRAIN_TYPES                           = "MapData/terrainTypes";
	  
	  /// <summary>
	  /// A package id, not a path; CreateBrigandIslandPackage stores it as the package's PackageId.
	  /// </summary>
	  public static string BRIGAND_ISLAND_PACKAGE_ID = "BrigandIsland";
	  public static string BRIGAND_ISLAND_MAIN_PANEL = "UI/BrigandIsland/BrigandIsland_Panel";
	  public static string BRIGAND_ISLAND_MEDAL_SCREEN = "UI/BrigandIsland/BrigandIslandMedalScreen";
	  public static string BRIGAND_ISLAND_MEDAL_WIDGET = "UI/BrigandIsland/BrigandIslandMedalWidget";
	  public static string BRIGAND_ISLAND_OPEN_SUB_PANEL = "UI/BrigandIsland/Widgets/OpenStateWidget";
	  public static string BRIGAND_ISLAND_ASSAULT_SUB_PANEL = "UI/BrigandIsland/Widgets/AssaultStateWidget";
	  public static string BRIGAND_ISLAND_OPEN_CELL = "UI/BrigandIsland/Widgets/LevelWidget";
	  public static string BRIGAND_ISLAND_OPEN_PREVIEW_CELL = "UI/BrigandIsland/Widgets/ScrollBattlePreviewWidget";
	  public static string BRIGAND_ISLAND_OPEN_PREVIEW_BOSS_CELL = "UI/BrigandIsland/Widgets/ScrollBossPreviewWidget";
	  public static string BRIGAND_ISLAND_ASSAULT_BATTLE_MISSION = "UI/BrigandIsland/Widgets/BattleMissionWidget";
	  public static string BRIGAND_ISLAND_ASSAULT_BATTLE_MISSION_BOSS = "UI/BrigandIsland/Widgets/BossMissionWidget";
	  public static string BRIGAND_ISLAND_ASSAULT_BATTLE_MISSION_PREVIEW = "UI/BrigandIsland/Widgets/BattleMissionPreviewWidget";
	  public static string BRIGAND_ISLAND_ASSAULT_BATTLE_MISSION_BOSS_PREVIEW = "UI/BrigandIsland/Widgets/BossMissionPreviewWidget";
	  public static string BRIGAND_ISLAND_OPEN_PREVIEW_REGIMENT = "UI/BrigandIsland/Widgets/RegimentPreviewPortrait";
	  public static string BRIGAND_ISLAND_MEDAL_REGIMENT_PORTRAIT = "UI/Widgets/RegimentPortrait";

	  /// <summary>
	  /// Returns a new package on each call, with the Brigand Island id and a list of fifteen
	  /// dependency paths read from the fields at call time. The list covers the island's panel,
	  /// medal screen and widgets, the expedition PICK_REGIMENT_POPUP and the shared
	  /// UI/Widgets/RegimentPortrait.
	  /// </summary>
	  public static ResourcesDataPackage CreateBrigandIslandPackage(){
		  ResourcesDataPackage package = new ResourcesDataPackage();
		  package.PackageId = BRIGAND_ISLAND_PACKAGE_ID;
		  package.Dependencies = new string[] {
			  BRIGAND_ISLAND_MAIN_PANEL,
			  BRIGAND_ISLAND_MEDAL_SCREEN,
			  BRIGAND_ISLAND_MEDAL_WIDGET,
			  PICK_REGIMENT_POPUP,
			  BRIGAND_ISLAND_OPEN_SUB_PANEL,
			  BRIGAND_ISLAND_ASSAULT_SUB_PANEL,
			  BRIGAND_ISLAND_OPEN_CELL,
			  BRIGAND_ISLAND_OPEN_PREVIEW_CELL,
			  BRIGAND_ISLAND_OPEN_PREVIEW_BOSS_CELL,
			  BRIGAND_ISLAND_ASSAULT_BATTLE_MISSION,
			  BRIGAND_ISLAND_ASSAULT_BATTLE_MISSION_BOSS,
			  BRIGAND_ISLAND_ASSAULT_BATTLE_MISSION_PREVIEW,
			  BRIGAND_ISLAND_ASSAULT_BATTLE_MISSION_BOSS_PREVIEW,
			  BRIGAND_ISLAND_OPEN_PREVIEW_REGIMENT,
			  BRIGAND_ISLAND_MEDAL_REGIMENT_PORTRAIT
		  };
		  // A fresh package and array are made each time, so a caller can change them without
		  // affecting packages returned earlier.
		  return package;
	  }
	
	  public static string LEADERBOARD_PANEL = "UI/Leaderboard/Leaderboard_Panel";
	  public static string PLAYER_PROFILE_POPUP = "UI/Leaderboard/PlayerProfilesPopupWidget";
	  public static string LEADERBOARD_PLAYER_CELL = "UI/Leaderboard/Widgets/LeaderboardRankingsTableCell";
	  public static string LEADERBOARD_DIVIDER_CELL = "UI/Leaderboard/Widgets/LeaderboardBracketDividerCell";
	  
	  /// <summary>
	  /// Hit particle prefabs in the FX folder, separate from the Particle/Prefabs/Particles folder
	  /// that GetParticle uses.
	  /// </summary>
	  public static string PARTICLE_HIT_LIGHNING = "FX/FXLightningHit";
	  public static string PARTICLE_HIT_CRIPPLED_SHOT = "FX/CrippledShotHitFx";
	  public static string PARTICLE_HIT_LOCK = "FX/S01_C01_AB04_01_FX";
	  
	  ////////////////////////////////
	  // Dynamic resources paths
	  ////////////////////////////////
	  
	  // *** MAP DATA ***
	  public static string MAPDATA = "MapData";
	  /// <summary>
	  /// Templates for string.Format. {0} takes a map, config, particle, material or model name;
	  /// {1}, used only in the generic template, takes a data suffix.
	  /// </summary>
	  public static string MAPDATA_FORMATER = "MapData/{0}";

	  public static string MAPDATA_SPAWNDATA_FORMATER = "MapData/{0}_SpawnData";
	  public static string MAPDATA_GENERIC_FORMATER = "MapData/{0}_{1}";
	  /// <summary>
	  /// Gives the same result as the generic template with SpawnData_ItemData as its second value.
	  /// For example, MapData/{0}_{1} with Forest and SpawnData_ItemData yields
	  /// MapData/Forest_SpawnData_ItemData.
	  /// </summary>
	  public static string MAPDATA_ITEMDATA_FORMATER = "MapData/{0}_SpawnData_ItemData";
	  public static string CONFIG_FORMATER  = "Configs/{0}";
	  public static string PARTICLES_FORMATER = "Particle/Prefabs/Particles/{0}";
	  public static string BATTLEINDICATORS_MATERIALS_FORMATER = "WorldMap/BattleIndicators/Materials/{0}";
	  public static string ENV_UNIT_MODEL_FORMATER = "Models/Battlefield/{0}";
	  
	  /// <summary>
	  /// Icon names with no folder, unlike the paths above.
	  /// </summary>
	  public static string EXPEDITION_ICON_PROJECT          = "expedition_exploration";
	  public static string SUBSCRIPTION_ICON_PROJECT          = "subscription_exploration";

	  // BIT
	  public static string BIT_SYSTEM_PREFAB = "UI/Battle/BITSystem";
	  
	  /// <summary>
	  /// Fills the map name into MAPDATA_FORMATER, so Forest gives MapData/Forest; a null name
	  /// formats as empty and gives MapData/.
	  /// </summary>
	  public static string GetMapData(string mapName) {
		  return string.Format(MAPDATA_FORMATER, mapName);
	  }

	  /// <summary>
	  /// Forest gives MapData/Forest_SpawnData.
	  /// </summary>
	  public static string GetMapSpawnData(string mapName) {
		  return string.Format(MAPDATA_SPAWNDATA_FORMATER, mapName);
	  }

	  /// <summary>
	  /// The second argument becomes the suffix after an underscore: Forest and Props give
	  /// MapData/Forest_Props.
	  /// </summary>
	  public static string GetMapGenericData(string mapName, string spawnData) {
		  return string.Format(MAPDATA_GENERIC_FORMATER, mapName, spawnData);
	  }

	  /// <summary>
	  /// Forest gives MapData/Forest_SpawnData_ItemData.
	  /// </summary>
	  public static string GetMapItemData(string mapName) {
		  return string.Format(MAPDATA_ITEMDATA_FORMATER, mapName);
	  }
	  
	  public static string GetConfig(string fileName){
		  return string.Format(CONFIG_FORMATER,fileName);
	  }
	  
	  /// <summary>
	  /// Smoke gives Particle/Prefabs/Particles/Smoke.
	  /// </summary>
	  public static string GetParticle(string particleName){
		  return string.Format(PARTICLES_FORMATER,particleName);
	  }
	  
	  /// <summary>
	  /// Red gives WorldMap/BattleIndicators/Materials/Red.
	  /// </summary>
	  public static string GetBattleIndicatorMaterial(string materialName){
		  return string.Format(BATTLEINDICATORS_MATERIALS_FORMATER,materialName);
	  }
	  
	  /// <summary>
	  /// Uses the same template as GetDynamicProp, so both return Models/Battlefield/ followed by
	  /// the given name.
	  /// </summary>
	  public static string GetEnvUnitModle(string modelId){
		  return string.Format(ENV_UNIT_MODEL_FORMATER,modelId);
	  }
	  
	  public static string GetDynamicProp(string dynamicMapElementType){
	  	return string.Format(ENV_UNIT_MODEL_FORMATER,dynamicMapElementType);
	  }
	  
	  /// <summary>
	  /// Places the point of interest's Id between POI and Widget, so an Id that formats as 12
	  /// gives UI/POIs/Widgets/POI12Widget. A null poi throws when Id is read.
	  /// </summary>
	  public static string GetDynamicPoiPath(PointOfInterest poi){
		  return string.Format("UI/POIs/Widgets/POI{0}Widget", poi.Id);
	  }
}
