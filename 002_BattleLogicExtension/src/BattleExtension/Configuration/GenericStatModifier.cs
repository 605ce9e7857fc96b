/*
 * Adds one level-scaled amount to a single stat and returns a new HashedUnitStats copy, so the
 * input stats are left as they were.
 */
using BattleExtension.Configuration;
namespace BattleExtension.Configuration
{
	public class GenericStatModifier : IStatModifier
	{
		// define the stat we're talking about
		private NewAffectedStats stat;

		private double statValue;

		public GenericStatModifier (NewAffectedStats stat, double value, ILevelScaleFunction scaleFunction)
		{
			this.stat = stat;
			this.statValue = value;
			this.ScaleFunction = scaleFunction;
		}

		public ILevelScaleFunction ScaleFunction {
			get;
			set;
		}

		public static NewAffectedStats statNameFromId(int statId)
		{
			return (NewAffectedStats)statId;
		}

		public IUnitStats Apply (IUnitStats stats, int level)
		{
			var scaledStats = new HashedUnitStats (stats);
			
			// The scale function gives the bonus for this level. For example, if it returns 7.5 on
			// a base Attack of 10, the stored value is 17.5 and Attack reads 17.
			scaledStats.setStat (stat, scaledStats.getStat (stat) + ScaleFunction.Apply (statValue, level));
			return scaledStats;
		}
	}
}
