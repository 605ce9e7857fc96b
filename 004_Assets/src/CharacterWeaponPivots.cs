/*
 * Parents a weapon model under the base-plate, left-hand or right-hand pivot transform chosen by
 * the weapon's configured attachment point.
 */
using UnityEngine;

public class CharacterWeaponPivots : MonoBehaviour 
{
    public Transform BasePlatePivot;
    public Transform LeftHandPivot;
    public Transform RightHandPivot;

    public void AttachWeapon(WeaponModelConfiguration weapon)
    {        
        Transform  attachPivot = null;

        switch (weapon.CharacterAttachmentPoint)
        {
            case CharacterWeaponPivotPoint.BasePlate:
                attachPivot = BasePlatePivot;
                break;
            case CharacterWeaponPivotPoint.LeftHand:
                attachPivot = LeftHandPivot;
                break;
            case CharacterWeaponPivotPoint.RightHand:
                attachPivot = RightHandPivot;
                break;
        }

        // With worldPositionStays false the weapon keeps its local position, rotation and scale
        // relative to the pivot. An enum value with no case leaves the pivot null, which moves the
        // weapon to the scene root.
        weapon.transform.SetParent(attachPivot, false);
    }
}
