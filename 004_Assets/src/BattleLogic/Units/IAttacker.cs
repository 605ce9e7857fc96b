/*
 * Attack yields DamageParts; bonus, an IStats modifier and a preMultiplier of 1 are optional.
 */
using System;
using System.Collections.Generic;


namespace BattleLogic.Units {
    public interface IAttacker {
        IEnumerable<DamagePart> Attack(BaseUnit attacker, double bonus = 0,Func<IStats,IStats> modifier = null, double preMultiplier = 1);
    }
}
