/*
 * Partial regiment update; value fields are nullable so an unset field can be told apart from an
 * explicit zero or false.
 */
using System.Collections.Generic;

public class ParsedRegimentDiff
{
	public int? availableAt;

	public string[] items;

	public int? level;

	public int? xp;

	public int? recoveryStartedAt;

	public int? recoveryPerUnit;

	public bool? onExpedition;

	public Dictionary<string, ParsedRegimentUpgradeSet> upgradeSetStates;

	public int? starLevel;

	public string[] abilities;

	public int? stackSize;

	public ParsedRegimentTemplateStats stats;

	public double? score;

	public double? afterItemUpgradeScore;
}
