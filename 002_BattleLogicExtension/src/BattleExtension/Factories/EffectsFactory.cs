/*
 * Turns parsed effect records into stat modifiers keyed by effect id. Each record's stat id
 * becomes a NewAffectedStats value and its scalar name becomes a scale function.
 */
using BattleExtension.Configuration;
using System.Collections.Generic;
using System.Linq;

namespace BattleExtension.Factories
{
	public class EffectsFactory
	{
		
		private Dictionary<string, IStatModifier> effects;

		public EffectsFactory()
		{
			
		}
		
		public EffectsFactory(string effectsJson, IScalarFactory scalarTable) :
		this(Alsanor.LitJSON.JsonMapper.ToObject<ParsedEffect[]>(effectsJson), scalarTable)
		{
			
		}
		
		public EffectsFactory(IEnumerable<ParsedEffect> parsedEffects, IScalarFactory scalarTable)
		{
			// Records without properties are skipped; a duplicate id throws ArgumentException.
			effects = (from effect in parsedEffects
				where effect.properties != null
				select effect).ToDictionary(effect => effect.id, effect => new GenericStatModifier(
					GenericStatModifier.statNameFromId(effect.properties.stat), 
					effect.properties.amount, scalarTable.getScaleFunctionNamed(effect.properties.effectScalar)) 
				as IStatModifier);
		}
		
		public virtual IStatModifier getEffect(string effectId)
		{
			// An unknown id throws KeyNotFoundException.
			return effects[effectId];
		}
	}
}
