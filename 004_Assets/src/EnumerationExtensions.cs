/// <summary>
/// Maps each listed UnitType to its BattleLogic.UnitClass counterpart, turning Ranged into Archer
/// while the others keep their names. Any other UnitType value throws NotImplementedException
/// rather than returning a default class.
/// </summary>
public static class EnumerationExtensions
{
	public static BattleLogic.UnitClass ToUnitClass( this UnitType unitType )
	{
		switch ( unitType )
		{
			case UnitType.Ranged:			return BattleLogic.UnitClass.Archer;
			case UnitType.LightCavalry:		return BattleLogic.UnitClass.LightCavalry;
			case UnitType.Guardian:			return BattleLogic.UnitClass.Guardian;
			case UnitType.Mage:				return BattleLogic.UnitClass.Mage;
			case UnitType.Pike:				return BattleLogic.UnitClass.Pike;
			case UnitType.Boss:				return BattleLogic.UnitClass.Boss;
			default:						throw new System.NotImplementedException( "Don't know how to translate UnitType " + unitType.ToString() + " to UnitClass.");
		}
	}
}
