/*
 * Lets an XP formula be attached as a Unity component. Each CalculateXP call is forwarded
 * unchanged to InnerXpFormula, which must be set first, for example by SetupDummyUnityXpFormula.
 */
using UnityEngine;
using BattleExtension.Formulas;

public class UnityXpFormula : MonoBehaviour, IXpFormula {

    #region Properties

    public IXpFormula InnerXpFormula { get; set; }

    #endregion
    
    #region IXpFormula implementation

    public int CalculateXP(UnitType unitType, int killingBlows, int damageDealt, int stackSize, int fullStackSize)
    {
        return InnerXpFormula.CalculateXP(unitType, killingBlows, damageDealt, stackSize, fullStackSize);
    }

    #endregion
}
