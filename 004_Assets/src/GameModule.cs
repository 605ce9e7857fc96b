/// <summary>
/// The parts of the game that GameFlowManager loads one at a time, each from its own scene.
/// </summary>
public enum GameModule
{
    /// <summary>
    /// None is 0, the value of an unset GameModule field.
    /// </summary>
    None,
    Meta,
    Core,
    WorldMap,
    Battle,
    ForceUpdate,
    ForceAssetBundleDownload
}
