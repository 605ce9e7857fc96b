// A regiment's class as the client's meta game names it. The values match BattleExtension.Enumerations.UnitTypes
// (a unit's view definition type is cast to it); Ranged stands for the archer.
public enum UnitType
{
	None = 0,
	Guardian = 1,
	Ranged = 2,
	/// <summary>
	/// The values skip 3. Each value must stay equal to its counterpart in UnitTypes, because the
	/// view type is cast.
	/// </summary>
	LightCavalry = 4,
	Mage = 5,
	Pike = 6,
	Boss = 7
}
