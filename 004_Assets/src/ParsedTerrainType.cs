/// <summary>
/// Terrain type: movement cost defaulting to 1000, movable and attackable flags, animation, and
/// enter, stay and leave effect lists.
/// </summary>
public class ParsedTerrainType
{
	public int id;
	public int movementCost = 1000;
	public bool movable;
	public bool attackable;
	public int animation;
	public string[] effectsEnter = new string[0];
	public string[] effectsStay = new string[0];
	public string[] effectsLeave = new string[0];
}
