namespace BattleInfoText
{
    using System;
    using UnityEngine;

    // A BIT viewer prefab and the renderer key it shows.
    [Serializable]
    public class ViewPrefabTuple
    {
        /// <summary>
        /// The renderer key, such as "UnitDamage", that selects this prefab.
        /// </summary>
        public string Identifier;
        public GameObject Prefab;
    }
}
