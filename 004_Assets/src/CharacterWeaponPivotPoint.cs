/// <summary>
/// Points on a character where a weapon can pivot: base plate or either hand.
/// </summary>
public enum CharacterWeaponPivotPoint
{
	BasePlate,
	LeftHand,
	RightHand
}
