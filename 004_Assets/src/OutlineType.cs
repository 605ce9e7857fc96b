/// <summary>
/// Outline kinds: friend, enemy, and two area-of-effect values, AreaOfEffect and Aoe.
/// </summary>
public enum OutlineType
{
	Friend,
	Enemy,
	AreaOfEffect,
	Aoe
}
