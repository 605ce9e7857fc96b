/*
 * State of one regiment: template, level, xp and star level, items and abilities, availability and
 * recovery values, expedition flag, scores, upgrade set states and stats. stackSize starts at -1
 * while the other integers start at 0; ParsedRegimentUpgradeState inherits all of it.
 */
using System.Collections.Generic;

public class ParsedStatefulRegiment
{
	public string name = string.Empty;
	public string template = string.Empty;
	public int level;
	public int xp;
	public int starLevel;
	public string[] items;
	public string defaultAbility;
	public string fallbackAbility;
	public string[] abilities;
	public int availableAt;
	public int recoveryStartedAt;
	public int recoveryPerUnit;
	public int stackSize = -1;
	public string[] recommendedItems;
	public bool onExpedition;
	public double score;
	public double afterItemUpgradeScore;
	public Dictionary<string, ParsedRegimentUpgradeSet> upgradeSetStates;
	public ParsedRegimentTemplateStats stats;
}
