/*
 * XP gain settings: two cost curve ids, base, damage and kill modifiers, and a per-class modifier
 * map keyed by string.
 */
using System.Collections.Generic;

public class ParsedRegimentXPConversionRate
{
	public string xpGainCostCurveId = string.Empty;

	public string xpGainByArmyScoreCostCurveId = string.Empty;

	public double baseXpModifier;

	public double damageXpModifier;

	public double killXpModifier;

	public Dictionary<string, double> classXpModifiers;
}
