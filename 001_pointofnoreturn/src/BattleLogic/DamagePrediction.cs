/*
 * Holds a damage range, an average critical bonus and a damage type, plus a shared zero instance.
 */
using System;

namespace BattleLogic
{
	[Serializable]
	public class DamagePrediction
	{
		public static DamagePrediction Zero = new DamagePrediction (0, 0, 0, DamageType.Physical);
		
		public DamagePrediction (int min, int max, int avgCrit, DamageType damageType)
		{
			this.Min = min;
			this.Max = max;
			this.AvgCrit = avgCrit;
			this.DamageType = damageType;
		}
		
		public int Min{ get; set;}
		public int Max{ get; set;}
		public int AvgCrit{get; set;}
		public DamageType DamageType{get; set;}
		
		public int ExpectedValue ()
		{
			// Integer division truncates the midpoint: Min 3, Max 6 and AvgCrit 2 give 4 + 2 = 6.
			return ((Min + Max) / 2) + AvgCrit;
		}
	}
}
