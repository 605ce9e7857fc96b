/// <summary>
/// Visual entry for a unit: mesh and animator names, movement and turn speeds, animation counts per
/// category, idle cycle duration, special idle chance and push-back duration.
/// </summary>
public class ParsedUnitsDatabaseEntry
{
	public string id;
	public string mesh;
	public string animator;
	public double movementSpeed;
	public double turnSpeed;
	public int numberIdleAnims;
	public int numberSpecialIdleAnims;
	public int numberInteractAnims;
	public int numberGetHitAnims;
	public int numberDieAnims;
	public int numberDefendAnims;
	public int idleAnimCycleDuration;
	public int specialIdleChance;
	public double pushBackDuration;
}
