using UnityEngine;

//A class that holds constantly changing parameters, used from the editor.
public class WeaponModelConfiguration : MonoBehaviour
{
	/// <summary>
	/// Public, so Unity serializes it and it can be assigned in the editor.
	/// </summary>
	public CharacterWeaponPivotPoint CharacterAttachmentPoint;	//Handle to the pivotpoint this weapon will attach to.
}
