/// <summary>
/// The kinds of point of interest, Default being the enum's first value.
/// </summary>
public enum PointOfInterestType
{
    Default,
    Boss,
    Harbour,
    Merchant,
    PVSE,
    GateToPvP,
    SkyArch
}
