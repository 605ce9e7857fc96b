// The game's features that unlock one by one; FeatureController parses the unlock names sent by the backend
// into these (case-insensitive), None for a name it doesn't know.
public enum FeatureType
{
    /// <summary>
    /// Enum.Parse also accepts numbers, so a value's position matters: "2" parses to Barracks.
    /// Reordering changes what numeric names parse to.
    /// </summary>
    None,
    UserLogin,
    Barracks,
    DrillSgt,
    Forge,
    Inventory,
    Shop,
    Merchant,
    Consumables,
    Expeditions,
    Invasions,
    BrigandIsland,
    DailyLoginReward,
    DifficultyIndicators,
    XpGainArmy,
    RecoveryVideoAds,
    VideoAdFallbackReward,
    Helpshift,
    IdentityService,
    BackgroundAssetBundleDownload,
    ForceAssetBundleDownload,
    DeleteOldAssetBundles
}
