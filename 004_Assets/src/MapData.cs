// The map of a local game (GameFlowManager's cheat part, beside its match data): GameFlowManager holds it and clears it.
public class MapData
{
}
