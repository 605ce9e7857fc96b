/*
 * Makes the UnityXpFormula on the same object delegate to a formula that always returns 0, so
 * every XP calculation made through that component yields 0.
 */
using BattleExtension;
using BattleExtension.Formulas;
using UnityEngine;

[RequireComponent(typeof(UnityXpFormula))]
public class SetupDummyUnityXpFormula : MonoBehaviour {

    #region Unity Methods

    private void Awake ()
    {
        UnityXpFormula unityXp = GetComponent<UnityXpFormula>();
        unityXp.InnerXpFormula = new DummyFormula();
    }

    #endregion
    
    #region Classes

    public class DummyFormula : IXpFormula
    {
        #region IXpFormula implementation

        public int CalculateXP(UnitType unitType, int killingBlows, int damageDealt, int stackSize, int fullStackSize)
        {
            return 0;
        }

        #endregion
    }

    #endregion
}
