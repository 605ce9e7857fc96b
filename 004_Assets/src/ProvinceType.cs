// Whether a province's battles are against the game (PVE, the default) or against other players (PVP).
public enum ProvinceType
{
	/// <summary>
	/// Declaration order sets the values: PVE is 0, PVP is 1.
	/// </summary>
	PVE,
	PVP
}
